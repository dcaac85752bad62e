/*
 * Backs the main menu: it shows when data was last synchronised and how many transfers are queued,
 * and it can reload all server data. InitializeAsync reads the last sync time. When no data is
 * loaded yet or the login set App.NeedToMajData, it reloads the data and purges transfers. It then
 * refreshes the queue count. A culture change re-raises the sync text so it is formatted with the
 * new resources.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using static SysaRen.Core.Configuration.Config;
using SysaRen.Core.Exceptions;
using SysaRen.Core.Helpers;
using SysaRen.Core.Resources;
using SysaRen.Core.Services;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Common
{
    public class MainMenuViewModel : BaseViewModel
    {
        private List<string> _sourceDoc;
        public List<string> SourceDoc
        {
            get => _sourceDoc;
            set { _sourceDoc = value; OnPropertyChanged("SourceDoc"); }
        }

        public int QueuedTransfersCount
        {
            get { return _queuedTransfersCount; }
            // HasQueuedTransfers is re-raised only when SetProperty reports that the count
            // changed.
            set { if (SetProperty(ref _queuedTransfersCount, value)) OnPropertyChanged(nameof(HasQueuedTransfers)); }
        }
        public bool HasQueuedTransfers => QueuedTransfersCount > 0;

        public DateTime LastSynchro
        {
            get { return _lastSynchro; }
            // UpdateDataText depends on this value, so its change event follows each real change.
            set { if (SetProperty(ref _lastSynchro, value)) OnPropertyChanged(nameof(UpdateDataText)); }
        }

        public string UpdateDataText
        {
            get 
            {
                // A default DateTime shows N/A; any other value is converted with ToLocalTime
                // before it is formatted into the resource string.
                return LastSynchro == default ?
                    string.Format(Resources.Resources.UpdateDataLastUpdate, "N/A") :
                    string.Format(Resources.Resources.UpdateDataLastUpdate, LastSynchro.ToLocalTime());
            }
        }

        private int _queuedTransfersCount;
        private DateTime _lastSynchro;
        private readonly ILoginManager _loginManager;

        public MainMenuViewModel()
        {
            _loginManager = Xamarin.Forms.DependencyService.Get<ILoginManager>();
        }

        #region COMMANDS

        public ICommand UpdateDataCommand => new Command(async () => await UpdateDataAsync());

        /// <summary>
        /// Sends with the string NavigateToSync as sender, OnElementClicked as message and null
        /// arguments; a subscriber must register with those same types and that same message name.
        /// </summary>
        public ICommand NavigateToSyncCommand => new Command(() => MessagingCenter.Send<string, object>("NavigateToSync", "OnElementClicked", null));

        #endregion

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            LastSynchro = await Settings.GetLastSynchroAsync();
            if (!App.DataIsLoaded || App.NeedToMajData)
            {
                await UpdateDataAsync();
                await QuatavioDataService.Instance.PurgeTransfertsAsync();
            }
            await UpdateTransferCount();
        }

        public override void CultureChanged()
        {
            base.CultureChanged();
            OnPropertyChanged(nameof(UpdateDataText));
        }

        /// <summary>
        /// Fetches everything with the current token. If that yields null and the current user has
        /// a stored identifier and password, it logs in again with the decrypted password and
        /// retries once. Non-null data is saved through QuatavioDataService and clears
        /// NeedToMajData. Null data becomes a SysaRenException whose friendly message is shown in a
        /// toast.
        /// </summary>
        private async Task UpdateDataAsync()
        {
            var toaster = DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance);
            SysaRen.Core.Models.Data data = null;

            try
            {
                toaster.LongAlert(Resources.Resources.LoadingData);
                IsBusy = true;
                App.IsBusy = true;
                data = await _loginManager.GetAllData(false, false, App.Jeton);
                if (data == null && App.CurrentUser.Identifiant != null && App.CurrentUser.Password != null)
                {
                    App.Jeton = await _loginManager.ConnectAsync(App.CurrentUser.Identifiant, Cryptos.Decrypt(App.CurrentUser.Password, "abcd"));
                    data = await _loginManager.GetAllData(false, false, App.Jeton);
                }

                if (data != null)
                {
                    // Save data
                    await QuatavioDataService.Instance.InitializeDataAsync(data);

                    if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                    {
                        await Task.Delay(1000);
                    }

                    toaster.LongAlert(Resources.Resources.DataIsLoaded);
                    App.DataIsLoaded = true;
                    App.NeedToMajData = false;
                }
                else
                {
                    throw new SysaRenException("Quatavio+ server did not return any data. The service might be unavailable", null, null, Resources.Resources.ErrorServiceNoData);
                }
            }
            catch (SysaRenException exception)
            {
                if (!string.IsNullOrEmpty(exception.FriendlyMessage))
                {
                    toaster.LongAlert(exception.FriendlyMessage);
                }
                Logger.Log(null, exception, null);
            }
            catch (Exception exception)
            {
                // Other failures attach the data's log string when data was fetched, and show a
                // generic load-error toast in every case.
                if (data != null)
                {
                    Logger.LogErrorWithAttachement(exception, null, data.GetLogString());
                }
                else
                {
                    Logger.Log(null, exception, null);
                }
                toaster.LongAlert(Resources.Resources.DataLoadError);
            }
            finally
            {
                // Both busy flags are cleared whether the load succeeded or failed.
                IsBusy = false;
                App.IsBusy = false;
                
            }

            // Runs after both success and failure, so the sync text reflects whatever Settings now
            // holds.
            LastSynchro = await Settings.GetLastSynchroAsync();
        }

        /// <summary>
        /// Raises IsBusy around the count query so the view can show the refresh is in progress.
        /// </summary>
        private async Task UpdateTransferCount()
        {
            IsBusy = true;
            QueuedTransfersCount = await QuatavioDataService.Instance.GetUserQueuedTransfertsCount();
            IsBusy = false;
        }
    }
}
