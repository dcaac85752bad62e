/*
 * A one-second timer compares App.LastActiveTime with the configured timeout, and RaiseActivity
 * and StartInactivityCheck push that time forward. The _isChecking flag stops a second start from
 * creating another timer while one runs, and lets StopInactivtyCheck end the timer at its next
 * tick.
 */
using System;
using SysaRen.Core.Configuration;
using SysaRen.Core.Helpers;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Views.Common;
using Xamarin.Forms;

namespace SysaRen.Core.Services
{
    /// <summary>
    /// Logs the user out, as the menu's Disconnect does, once no activity was seen for
    /// Config.AppConfig.TimeToInactivity.
    /// </summary>
    public class InactivityCheckService : IInactivityCheckService
    {
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(1);
        private bool _isChecking;

        public void RaiseActivity()
        {
            App.ResetInactivityTimer();
        }

        public void StartInactivityCheck()
        {
            App.ResetInactivityTimer();
            // If a check is already running, only the reset above takes effect.
            if (_isChecking)
                return;

            _isChecking = true;
            Device.StartTimer(CheckInterval, () =>
            {
                // Returning false ends the Device.StartTimer loop, and returning true schedules
                // the next tick. With a 10-minute timeout, 9:59 idle keeps checking and 10:00 logs
                // out.
                if (!_isChecking)
                    return false;
                if (DateTime.Now - App.LastActiveTime < Config.AppConfig.TimeToInactivity)
                    return true;

                // The flag is cleared before logging out so that a later StartInactivityCheck can
                // start a fresh timer.
                _isChecking = false;
                LogOut();
                return false;
            });
        }

        public void StopInactivtyCheck()
        {
            _isChecking = false;
        }

        private static async void LogOut()
        {
            ClearViewModelHelper.ClearCandidateViewModel();
            App.IsComingFromSession = false;
            App.CandidateListIsInitialized = false;
            App.UserIsLoggedOut = true;
            QuatavioDataService.Instance.PhotoIsLoaded = false;
            App.NavPage = App.IsTablet ? new NavigationPage(new LoginPageT(true)) : new NavigationPage(new LoginPage(true));
            await Application.Current.MainPage.Navigation.PushModalAsync(App.NavPage);
        }
    }
}
