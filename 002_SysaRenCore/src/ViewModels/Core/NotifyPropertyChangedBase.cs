/*
 * Gives view models property change notification. SetProperty stores a value only when it differs
 * from the current one by the type's default equality comparer. When it changes, SetProperty
 * raises PropertyChanged with the caller's property name and then runs the optional callback.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SysaRen.Core.ViewModels.Core
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", System.Action onChanged = null)
        {
            // When the values are equal, no event fires, onChanged does not run and the caller
            // gets false. Two nulls count as equal.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            onChanged?.Invoke();

            return true;
        }
    }
}
