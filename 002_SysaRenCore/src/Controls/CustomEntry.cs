/*
 * Extends Entry with a bindable HasFocus flag, TwoWay by default, which requests keyboard focus
 * when it changes to true.
 */
using Xamarin.Forms;

namespace SysaRen.Core.Controls
{
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty HasFocusProperty =
            BindableProperty.Create(
                nameof(HasFocus),
                typeof(bool),
                typeof(CustomEntry),
                default(bool),
            BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                // Only a change to true acts; false does not unfocus. Setting true when already
                // true raises no change, so a new request needs false first. Focus is posted to
                // the main thread.
                if ((bool)n)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        ((CustomEntry)b).Focus();
                    });
                }
            });

        public bool HasFocus
        {
            get => (bool)GetValue(HasFocusProperty);
            set => SetValue(HasFocusProperty, value);
        }
    }
}
