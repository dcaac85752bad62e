// Stand-in for Android's main looper (android.os.Looper/Handler): the main thread's queue of posted actions and
// delayed timers, run by whoever drives the device (the device stand-in or a test) through RunPending.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace SysaRen.Stubs.Android
{
    public static class MainLooper
    {
        sealed class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        sealed class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly object gate = new object();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<Timer> timers = new List<Timer>();
        static Thread mainThread;

        /// <summary>The calling thread becomes the main thread; await continuations started on it come back to it.</summary>
        public static void Attach()
        {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
        }

        public static bool IsMainThread => Thread.CurrentThread == mainThread;

        internal static bool IsAttached => mainThread != null;

        public static void Post(Action action)
        {
            lock (gate) queue.Enqueue(action);
        }

        /// <summary>Runs <paramref name="callback"/> on the main thread after <paramref name="interval"/>, again and again while it returns true.</summary>
        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate) timers.Add(new Timer { Due = clock.Elapsed + interval, Interval = interval, Callback = callback });
        }

        /// <summary>Time until the next timer is due (zero when one is due), or null when no timer waits.</summary>
        public static TimeSpan? TimeToNextTimer
        {
            get
            {
                lock (gate)
                {
                    if (timers.Count == 0) return null;
                    var next = timers.Min(t => t.Due) - clock.Elapsed;
                    return next > TimeSpan.Zero ? next : TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Runs every action queued so far and every timer now due, once each. An exception is written to
        /// Console.Error, offered to AndroidEnvironment.UnhandledExceptionRaiser, and the queue goes on.
        /// Returns whether anything ran.
        /// </summary>
        public static bool RunPending()
        {
            Action[] actions;
            Timer[] due;
            lock (gate)
            {
                actions = queue.ToArray();
                queue.Clear();
                var now = clock.Elapsed;
                due = timers.Where(t => t.Due <= now).OrderBy(t => t.Due).ToArray();
                timers.RemoveAll(t => t.Due <= now);
            }
            foreach (var action in actions)
                if (!DeviceState.IsClosed) Run(action);
            foreach (var timer in due)
                if (!DeviceState.IsClosed) Run(() =>
                {
                    if (timer.Callback())
                        StartTimer(timer.Interval, timer.Callback);
                });
            return actions.Length + due.Length > 0;
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                global::Android.Runtime.AndroidEnvironment.Raise(ex);
            }
        }

        internal static void Clear()
        {
            lock (gate)
            {
                queue.Clear();
                timers.Clear();
            }
            mainThread = null;
        }
    }
}
