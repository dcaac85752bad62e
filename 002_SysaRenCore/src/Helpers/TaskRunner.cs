/*
 * Two async helpers. RunSafe awaits a delegate's task, logs any failure through ILog and returns
 * default(T) instead of throwing. RunTaskWithTimeOut returns a task's result, or throws
 * TimeoutException if the task loses a race against a delay.
 */
using System;
using System.Threading.Tasks;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Forms;

namespace SysaRen.Core.Helpers
{
    public static class TaskRunner
    {
        public static async Task<T> RunSafe<T>(Func<Task<T>> task, Action<Exception> onError = null,
            System.Threading.CancellationToken token = default)
        {
            Exception exception = null;

            var result = default(T);

            try
            {
                result = await task();
            }
            catch (TaskCanceledException ex)
            {
                DependencyService.Get<ILog>().Log(null, ex);
            }
            catch (AggregateException e)
            {
                DependencyService.Get<ILog>().Log(null, e);
                // An aggregate is unwrapped down to its innermost exception. The aggregate is
                // logged here, and the innermost exception is logged again below.
                var ex = e.InnerException;
                while (ex?.InnerException != null) ex = ex.InnerException;

                exception = ex;
            }
            catch (Exception e)
            {
                // This also catches an exception that task() throws synchronously, before it
                // returns a task.
                exception = e;
            }

            if (exception != null)
            {
                DependencyService.Get<ILog>().Log(null, exception);
                onError?.Invoke(exception);
            }

            // On failure RunSafe<int> returns 0, which looks the same as a real 0 unless onError
            // is supplied.
            return result;
        }

        public static async Task<TResult> RunTaskWithTimeOut<TResult>(Task<TResult> task, TimeSpan timeout)
        {
            using (var timeoutCancellationTokenSource = new System.Threading.CancellationTokenSource())
            {
                // WhenAny completes with whichever task finishes first; the delay gets a token so
                // it can be stopped once the real task wins.
                var completedTask = await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token));
                if (completedTask == task)
                {
                    timeoutCancellationTokenSource.Cancel();
                    // Awaiting again returns the result, or rethrows the task's own exception if
                    // it faulted.
                    return await task;
                }

                // On timeout the original task is not cancelled and keeps running.
                throw new TimeoutException("The operation has timed out.");
            }
        }
    }
}
