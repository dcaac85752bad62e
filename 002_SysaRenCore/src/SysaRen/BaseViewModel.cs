using DLToolkit.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.ViewModels;
using SysaRen.Core.ViewModels.Core;
using SysaRen.Core.Views;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.RespCentre;
using Xamarin.Forms;

namespace SysaRen
{
    public class BaseViewModel : NotifyPropertyChangedBase, IViewModelInitializer
    {
        private bool isBusy = false;
        private string title = string.Empty;

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public bool NeedIOSBackButton
        {
            get
            {
                // True only on iOS and only when the current page is none of the listed main
                // pages. App.NavPage must be set and have a current page before this is read.
                return Device.RuntimePlatform == "iOS" && App.NavPage.CurrentPage.GetType() != typeof(MainMenuPage) &&
                App.NavPage.CurrentPage.GetType() != typeof(MainMenuPageT) &&
                App.NavPage.CurrentPage.GetType() != typeof(Core.Views.MainPage) &&
                App.NavPage.CurrentPage.GetType() != typeof(MainRCPage) &&
                App.NavPage.CurrentPage.GetType() != typeof(MainPageT);
            }
        }

        public Core.Services.Interfaces.ILog Logger
        {
            // The logger is looked up on every access rather than held.
            get { return DependencyService.Resolve<ILog>(); }
        }

        public IInactivityCheckService InactivityCheckService
        {
            get { return DependencyService.Get<IInactivityCheckService>(); }
        }

        #region -- Public helpers --

        public BaseViewModel()
        {
            // The static CultureChanged event holds its handlers weakly, so it does not keep this
            // view model alive.
            ResxHelper.CultureChanged += ResxHelper_CultureChanged;
        }

        void ResxHelper_CultureChanged(object sender, System.EventArgs e)
        {
            CultureChanged();
        }

        /// <summary>
        /// Called after Culture was changed to update formatted strings, messages besically anything
        /// that needs manually to be updated.
        /// </summary>
        public virtual void CultureChanged()
        {
            // Raising a change for the name "CultureChanged" lets bindings that listen for it
            // refresh localized text; overrides should call this base to keep that.
            OnPropertyChanged("CultureChanged");
        }

        /// <summary>
        /// Run task with try catch and error handling. Recommended to use this to run API task so API exception error will be handled in one place.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task"></param>
        /// <returns></returns>
        public async Task<T> RunSafe<T>(Func<Task<T>> task)
        {
            // Any failure of the task shows the localized timeout toast; what is returned on
            // failure is decided by TaskRunner.RunSafe.
            return await TaskRunner.RunSafe(task, this.DisplayToastTimeout<T>);
        }

        /// <summary>
        /// Run task with try catch and error handling. Recommended to use this to run API task so API exception error will be handled in one place.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task"></param>
        /// <returns></returns>
        public async Task<T> RunSafeTestWS<T>(Func<Task<T>> task)
        {
            // Same as RunSafe, but a failure shows the web service offline toast instead of the
            // timeout toast.
            return await TaskRunner.RunSafe(task, this.DisplayToastWSOff<T>);
        }

        /// <summary>
        /// These adapters take the exception only to match the handler signature; the exception
        /// itself is not used in the message.
        /// </summary>
        private void DisplayToastTimeout<T>(Exception e) => DisplayToastTimeout();
        private void DisplayToastWSOff<T>(Exception e) => DisplayToastWSOff();

        private void DisplayToastTimeout()
        {
            // The toast is marshalled to the main thread because the failing task may finish on a
            // background thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("Timeout"));
            });
        }

        private void DisplayToastWSOff()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IToast>().LongAlert(Core.Resources.Resources.WebServiceOffline);
            });
        }

        /// <summary>
        /// Called on ViewModel load.
        /// </summary>
        /// <returns></returns>
        public virtual Task InitializeAsync()
        {
            // Each view model load counts as user activity and resets the inactivity timer.
            InactivityCheckService.RaiseActivity();

            string screenName = GetType().Name;
            Logger.Log(() => "Initializing ViewModel " + screenName);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Gets additional details to include when logging error. This method has to be overrided to handle different logs for different view models.
        ///<returns>Dictionary of strings where key is property name and value is property value.</returns>
        /// </summary>
        public virtual Dictionary<string, string> GetErrorLogDetails()
        {
            // Returns a new empty dictionary each call, so callers may add to it without affecting
            // other calls.
            return new Dictionary<string, string>();
        }
        #endregion
    }
}
