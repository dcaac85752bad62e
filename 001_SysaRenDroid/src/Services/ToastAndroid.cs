/*
 * Shows long or short Android toasts on MainActivity.ContextActivity. The async variants run
 * synchronously and return a completed task once the toast has been shown.
 */
using System.Threading.Tasks;

using Android.Widget;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Droid.Services
{
    public class ToastAndroid : IToast
    {
        public void LongAlert(string message)
        {
            // The long and short variants differ only in the ToastLength they pass.
            Toast.MakeText(
                   MainActivity.ContextActivity, message, ToastLength.Long).Show();
        }

        public async Task LongAlertAsync(string message)
        {
            Toast.MakeText(
                  MainActivity.ContextActivity, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(
                   MainActivity.ContextActivity, message, ToastLength.Short).Show();
        }

        public async Task ShortAlertAsync(string message)
        {
            Toast.MakeText(
                   MainActivity.ContextActivity, message, ToastLength.Short).Show();
        }
    }
}
