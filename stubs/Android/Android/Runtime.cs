// Stand-in for Mono.Android's Android.Runtime namespace: the Java object interface and cast, the unhandled
// exception event, the resource id manager, [GeneratedEnum].
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
            => (TResult)(object)instance;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) => Exception = exception;
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that escapes into the main looper.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(Exception exception) => UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
    }

    public static class ResourceIdManager
    {
        /// <summary>Updates the ids of library resources; the app links no Android library, so there are none.</summary>
        public static void UpdateIdValues() { }
    }
}
