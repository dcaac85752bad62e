using System;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using Xamarin.Forms;

namespace SysaRen.Core.Helpers
{
    public static class VersionHelper
    {
        #region Public Methods
        
        /// <summary>
        /// Checking Application version to see if it's the latest version. If not a message will be sent to the application to indicate that the application is no longer maching the supported version.
        /// </summary>
        public static void Do_ApplicationVersionChecking()
        {
            // No check happens without a token, because the server call needs it.
            if (string.IsNullOrEmpty(App.Jeton))
            {
                return;
            }
            
            // Posted to the main thread because it may show an alert, so this method returns
            // before the check finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                int redirect = 0;
                IApplicationStore caller = DependencyService.Get<IApplicationStore>();
                string url = caller.Get_ApplicationStoreUrl();
                string currentVersionAsString = DependencyService.Get<IVersionName>().VersionName;
                if (string.IsNullOrEmpty(currentVersionAsString))
                {
                    return;
                }
                
                ILoginManager _loginManager = DependencyService.Get<ILoginManager>();
                BaseViewModel baseViewModel = new BaseViewModel();
                string minimumVersionAsString = await baseViewModel.RunSafe(async () =>
                    await _loginManager.GetVersionApplicationSysaRenMinAsync(App.Jeton));

                // A null or empty minimum version skips the check entirely.
                if (string.IsNullOrEmpty(minimumVersionAsString))
                {
                    return;
                }
                    
                var currentVersion = ParseVersion(currentVersionAsString);
                if (currentVersion != null)
                {
                    var minimumVersionInServer = ParseVersion(minimumVersionAsString);
                    // If either version fails to parse, no prompt is shown.
                    if (minimumVersionInServer != null && currentVersion < minimumVersionInServer)
                    {
                        await App.NavPage.CurrentPage.DisplayAlert(ResxHelper.GetString("Information"),
                            ResxHelper.GetString("NewVersionMustBeDownloaded"), ResxHelper.GetString("OK"));
                        redirect = 1;
                    }
                }

                if (redirect == 0) return;
                if (redirect == 1)
                {
                    // The store redirect and CloseApp message happen only after the user dismisses
                    // the alert.
                    caller.RedirectToStore(url);
                    MessagingCenter.Send("MyApp", "CloseApp");
                }
            });
        }

        /// <summary>
        /// Versions compare part by part, so "1.10" is above "1.9" and "1.0.1" above "1.0"; a missing part counts as 0.
        /// Returns null for a text that is no version.
        /// </summary>
        private static Version ParseVersion(string text)
        {
            // Version.TryParse needs at least two parts, so "3" becomes "3.0". Absent parts come
            // back as -1 and are raised to 0, so "1.2" equals "1.2.0".
            if (!Version.TryParse(text.Contains(".") ? text : text + ".0", out var version))
                return null;
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    
        #endregion
    }
}
