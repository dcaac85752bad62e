using System;
using System.Reflection;

namespace SysaRen.Core.ViewModels.Core
{
    /// <summary>
    /// Typed command. A parameter that is not a T is ignored and makes CanExecute false; this
    /// includes null when T is a non-nullable value type.
    /// </summary>
    public sealed class ActivityCommand<T> : ActivityCommand
    {
        public ActivityCommand(Action<T> execute)
            : base(new Action<object>(o => { if (IsValidParameter(o)) execute((T)o); }))
        {
            if (null == execute)
                throw new ArgumentNullException(nameof(execute));
        }

        public ActivityCommand(Action<T> execute, Func<T, bool> canExecute)
            : base(new Action<object>(o => { if (IsValidParameter(o)) execute((T)o); }), new Func<object, bool>(o => IsValidParameter(o) && canExecute((T)o)))
        {
            if (null == execute)
                throw new ArgumentNullException(nameof(execute));
            if (null == canExecute)
                throw new ArgumentNullException(nameof(canExecute));
        }

        /// <summary>
        /// Null is accepted only when T is a reference type or Nullable&lt;T&gt;.
        /// </summary>
        private static bool IsValidParameter(object o)
        {
            if (null != o)
                // The parameter isn't null, so we don't have to worry whether null is a valid option
                return o is T;

            var t = typeof(T);

            // The parameter is null. Is T Nullable?
            if (null != Nullable.GetUnderlyingType(t))
                return true;

            // Not a Nullable, if it's a value type then null is not valid
            return !t.GetTypeInfo().IsValueType;
        }
    }
}
