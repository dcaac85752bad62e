/*
 * Backs the synchronisation screen: it loads the stored transfers from the local database, keeps
 * those the current user may see, and splits them into a pending list and a completed list that
 * drive the counts and flags the view binds to. Commands send one transfer, resend a completed one
 * after confirmation, send every pending one in sequence with progress and cancellation, delete an
 * entry, or hand a transfer to the device mail composer. After a successful single send or a
 * send-all run, InitializeList rebuilds both lists by replacing the collections rather than
 * editing them. OnDisappearing nulls the pending list, so InitializeAsync must run again before
 * send-all is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SysaRen.Core.Entities;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Resources;
using SysaRen.Core.Services;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using SysaRen.Core.ViewModels.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace SysaRen.Core.ViewModels.Common
{
    public class SyncViewModel : BaseViewModel
    {

        /// <summary>
        /// Resolved in the constructor and resolved again in InitializeAsync if either is still
        /// null.
        /// </summary>
        private ILoginManager _loginManager;
        private ITeletransmissionService _teletransmissionService;

        /// <summary>
        /// Starts true and is recomputed by InitializeList: true only when no pending transfer is
        /// visible to the user.
        /// </summary>
        private bool _isAllSync = true;
        public bool IsAllSync
        {
            get => _isAllSync;
            set
            {
                _isAllSync = value;
                OnPropertyChanged(nameof(IsAllSync));
            }
        }

        /// <summary>
        /// Placeholder text shown until InitializeAsync replaces it.
        /// </summary>
        private string _globalSyncDetails = ResxHelper.GetString("SyncInProgress");
        public string GlobalSyncDetails
        {
            get => _globalSyncDetails;
            set
            {
                _globalSyncDetails = value;
                OnPropertyChanged(nameof(GlobalSyncDetails));
            }
        }

        private string _myTitle;
        public string MyTitle
        {
            get => _myTitle;
            set
            {
                _myTitle = value;
                OnPropertyChanged(nameof(MyTitle));
            }
        }

        /// <summary>
        /// Holds only transfers not yet completed; InitializeList assigns a new collection each
        /// time, and OnDisappearing sets it to null.
        /// </summary>
        private ObservableCollection<TransfertModel> _transfertsSource = new ObservableCollection<TransfertModel>();
        public ObservableCollection<TransfertModel> TransfertsSource
        {
            get => _transfertsSource;
            set
            {
                _transfertsSource = value;
                OnPropertyChanged(nameof(TransfertsSource));
            }
        }

        private ObservableCollection<TransfertModel> _transfertsCompletedSource = new ObservableCollection<TransfertModel>();
        public ObservableCollection<TransfertModel> TransfertsCompletedSource
        {
            get => _transfertsCompletedSource;
            set
            {
                _transfertsCompletedSource = value;
                OnPropertyChanged(nameof(TransfertsCompletedSource));
            }
        }

        /// <summary>
        /// A missing current user reads as false rather than throwing.
        /// </summary>
        public bool IsProfilGestionnaireCentre => App.CurrentUser?.ProfilGestionnaireCentre == true;

        private bool _isSendingAll;
        public bool IsSendingAll
        {
            get => _isSendingAll;
            set => SetProperty(ref _isSendingAll, value);
        }

        private int _sendAllCurrent;
        public int SendAllCurrent
        {
            get => _sendAllCurrent;
            set
            {
                // SendAllText and SendAllProgress are computed from this value, so the view is
                // told they changed only when SetProperty reports a real change.
                if (SetProperty(ref _sendAllCurrent, value))
                {
                    OnPropertyChanged(nameof(SendAllText));
                    OnPropertyChanged(nameof(SendAllProgress));
                }
            }
        }

        private int _sendAllTotal;
        public int SendAllTotal
        {
            get => _sendAllTotal;
            set
            {
                if (SetProperty(ref _sendAllTotal, value))
                {
                    OnPropertyChanged(nameof(SendAllText));
                    OnPropertyChanged(nameof(SendAllProgress));
                }
            }
        }

        /// <summary>
        /// The format receives the 1-based index of the send in progress and the total, so the
        /// third of five reads with 3 and 5.
        /// </summary>
        public string SendAllText => string.Format(Resources.Resources.SyncSendAllCount, SendAllCurrent, SendAllTotal);

        /// <summary>
        /// Read once at the top of each send-all iteration, so a send already awaiting completion
        /// still finishes before the loop stops.
        /// </summary>
        private bool _isCancellingSendAll;
        public bool IsCancellingSendAll
        {
            get => _isCancellingSendAll;
            set => SetProperty(ref _isCancellingSendAll, value);
        }

        /// <summary>
        /// Counts finished sends, one less than the current index: with a total of 4, index 1 gives
        /// 0, index 3 gives 0.5 and index 4 gives 0.75, so the bar never shows 1 while the loop
        /// runs. A zero total or an index below 1 returns 0 instead of dividing.
        /// </summary>
        public double SendAllProgress
        {
            get
            {
                if (SendAllTotal == 0 || SendAllCurrent < 1)
                {
                    return 0;
                }

                return (SendAllCurrent - 1) / (double)SendAllTotal;
            }
        }

        private bool _isCurrentTransfertsVisible = true;
        public bool IsCurrentTransfertsVisible
        {
            get => _isCurrentTransfertsVisible;
            set => SetProperty(ref _isCurrentTransfertsVisible, value);
        }

        private bool _isCompletedTransfertsVisible;
        public bool IsCompletedTransfertsVisible
        {
            get => _isCompletedTransfertsVisible;
            set => SetProperty(ref _isCompletedTransfertsVisible, value);
        }

        /// <summary>
        /// Set from the pending list size by InitializeList; HasQueuedTransfers is raised with it
        /// because it is derived.
        /// </summary>
        private int _queuedTransfersCount;
        public int QueuedTransfersCount
        {
            get => _queuedTransfersCount;
            set
            {
                if (SetProperty(ref _queuedTransfersCount, value))
                {
                    OnPropertyChanged(nameof(HasQueuedTransfers));
                }
            }
        }

        public bool HasQueuedTransfers => QueuedTransfersCount > 0;

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public ICommand SendCommand => new ActivityCommand<TransfertModel>(async sender => await SendTransferAsync(sender?.Transfert));

        /// <summary>
        /// Used for a transfer already marked completed: the user confirms a resend, and only a
        /// send that did not throw goes on to the result dialog.
        /// </summary>
        public ICommand SendWithPopupCommand => new Command<TransfertModel>(async row =>
        {
            var transfert = row.Transfert;
            // A missing completion date is shown as the default DateTime value.
            var answer = await Application.Current.MainPage.DisplayAlert(Resources.Resources.Information, string.Format(Resources.Resources.TransfertAlreadySent, transfert.TransfertCompletionDate.GetValueOrDefault()), Resources.Resources.OK, Resources.Resources.Cancel);

            if (answer)
            {
                // A send that failed with an exception was already reported by its toast.
                if (!await SendTransferAsync(transfert)) return;

                var message = string.Empty;
                // The outcome is read back from the same Transfert object handed to the send:
                // error text takes precedence over the waiting-for-connection flag, and neither
                // being set means success.
                if (!string.IsNullOrEmpty(transfert.ErreurTransfert))
                {
                    message = string.Format(Resources.Resources.TransfertCannotBeSentAgain, transfert.ErreurTransfert);
                }
                else if (transfert.IsWaitingForConnexion == true)
                {
                    message = string.Format(Resources.Resources.TransfertCannotBeSentAgain, Resources.Resources.ConnectionWaiting);
                }
                else
                {
                    message = Resources.Resources.SyncSuccessful;
                }

                await Application.Current.MainPage.DisplayAlert(Resources.Resources.Information, message, Resources.Resources.OK);
            }
        });

        public ICommand DeleteErrorCommand => new ActivityCommand<TransfertModel>(async sender => await DeleteError(sender?.Transfert));

        public ICommand SendAllCommand => new ActivityCommand(async () => await SendAllTransferAsync());

        /// <summary>
        /// Only raises the flag; SendAllTransferAsync checks it before each send.
        /// </summary>
        public ICommand CancelSendAllCommand => new ActivityCommand(() => IsCancellingSendAll = true);

        /// <summary>
        /// The two tab commands always leave exactly one of the two lists visible.
        /// </summary>
        public ICommand CurrentTransfertsCommand => new ActivityCommand(() =>
        {
            IsCompletedTransfertsVisible = false;
            IsCurrentTransfertsVisible = true;
        });

        public ICommand CompletedTransfertsCommand => new ActivityCommand(() =>
        {
            IsCompletedTransfertsVisible = true;
            IsCurrentTransfertsVisible = false;
        });

        /// <summary>
        /// Writes each binary part of the transfer to the cache directory and attaches it to a new
        /// mail, then opens the composer.
        /// </summary>
        public ICommand SendByEmailCommand => new ActivityCommand<TransfertModel>(async transfertModel =>
        {
            IsBusy = true;

            var transfert = transfertModel?.Transfert;

            if (transfert != null)
            {
                string filePhoto = null;
                string fileEmargement = null;
                string fileOral = null;

                string subject = $"Transfer Candidat {transfert.CodeCandidat}";
                string body = transfert.GetEmailString();

                var message = new EmailMessage()
                {
                    Subject = subject,
                    Body = body
                };

                // Fixed file names mean each email replaces the attachment files of the previous
                // one; the existing file is deleted before the new bytes are written.
                if (transfert.PhotoFichier != null)
                {
                    string fn = $"photo.jpeg";
                    filePhoto = Path.Combine(FileSystem.CacheDirectory, fn);

                    if (File.Exists(filePhoto))
                    {
                        File.Delete(filePhoto);
                    }

                    File.WriteAllBytes(filePhoto, transfert.PhotoFichier);

                    message.Attachments.Add(new EmailAttachment(filePhoto));
                }

                if (transfert.Emargement != null)
                {
                    string fn = $"emargement.jpeg";
                    fileEmargement = Path.Combine(FileSystem.CacheDirectory, fn);

                    if (File.Exists(fileEmargement))
                    {
                        File.Delete(fileEmargement);
                    }

                    File.WriteAllBytes(fileEmargement, transfert.Emargement);

                    message.Attachments.Add(new EmailAttachment(fileEmargement));
                }

                if (transfert.Oral != null)
                {
                    string fn = $"oral.mp3";
                    fileOral = Path.Combine(FileSystem.CacheDirectory, fn);

                    if (File.Exists(fileOral))
                    {
                        File.Delete(fileOral);
                    }

                    File.WriteAllBytes(fileOral, transfert.Oral);

                    message.Attachments.Add(new EmailAttachment(fileOral));
                }

                // The finally clears the busy flag even if the composer throws; a null transfer
                // skips all of this and only clears the flag below.
                try
                {
                    await Email.ComposeAsync(message);
                }
                finally
                {
                    IsBusy = false;
                }
            }
            IsBusy = false;
        });

        public SyncViewModel()
        {
            _loginManager = DependencyService.Get<ILoginManager>();
            _teletransmissionService = DependencyService.Get<ITeletransmissionService>();
        }

        /// <summary>
        /// Frees the pending list when the page goes away; InitializeList creates a fresh one on
        /// the next initialization.
        /// </summary>
        public void OnDisappearing()
        {
            TransfertsSource?.Clear();
            TransfertsSource = null;
        }

        public void OnAppearing()
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            if (await CheckWsOn())
            {
                // IsBusy stays true until InitializeList has rebuilt both lists.
                IsBusy = true;

                if (_loginManager == null)
                {
                    _loginManager = DependencyService.Get<ILoginManager>();
                }

                if (_teletransmissionService == null)
                {
                    _teletransmissionService = DependencyService.Get<ITeletransmissionService>();
                }
                GlobalSyncDetails = ResxHelper.GetString("AllIsSync");
                await InitializeList();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the visible set: null entries are skipped, a center-manager profile sees every
        /// transfer, and any other user sees only transfers whose Identifiant matches theirs. A
        /// null result from the database leaves both lists empty.
        /// </summary>
        async Task InitializeList()
        {
            var transfersToAdd = new List<Transfert>();
            var transferts = await App.Database.GetAllTransfertAsync();

            if (transferts != null)
            {
                foreach (var transfert in transferts)
                {
                    if (transfert != null)
                    {
                        if (App.CurrentUser.ProfilGestionnaireCentre || App.CurrentUser.Identifiant == transfert.Identifiant)
                        {
                            transfersToAdd.Add(transfert);
                        }
                    }
                }
            }

            // Example: five visible transfers, three not completed and two completed, give three
            // pending rows and two completed rows, QueuedTransfersCount 3 and IsAllSync false.
            TransfertsSource = new ObservableCollection<TransfertModel>(transfersToAdd.Where(t => !t.IsTransfertCompleted).Select(t => new TransfertModel(t)));
            TransfertsCompletedSource = new ObservableCollection<TransfertModel>(transfersToAdd.Where(t => t.IsTransfertCompleted).Select(t => new TransfertModel(t)));
            QueuedTransfersCount = TransfertsSource.Count;
            IsAllSync = TransfertsSource.Count <= 0;
        }

        /// <summary>
        /// Returns false when the send failed with an exception.
        /// </summary>
        private async Task<bool> SendTransferAsync(Transfert sender)
        {
            // Activity is reported before the send, so a single send also counts as user activity
            // for the inactivity check.
            IsBusy = true;
            InactivityCheckService.RaiseActivity();

            try
            {
                await QuatavioDataService.Instance.SendTransfertAsync(sender, true);
                // The lists are reloaded only when the send completes without an exception; on
                // failure the error is logged, a short toast is shown and the lists are left as
                // they were.
                await InitializeList();
            }
            catch (Exception ex)
            {
                Logger.Log(null, ex);
                DependencyService.Get<IToast>().ShortAlert(Resources.Resources.SyncError);
                return false;
            }
            finally
            {
                IsBusy = false;
            }


            IsBusy = false;
            return true;
        }

        /// <summary>
        /// Sends the pending transfers one at a time, using the application-wide busy flag rather
        /// than this view model's own.
        /// </summary>
        private async Task SendAllTransferAsync()
        {
            IsSendingAll = true;
            App.IsBusy = true;
            // The loop below copies TransfertsSource, so a null list would throw there despite
            // this guard.
            SendAllTotal = TransfertsSource?.Count ?? 0;
            IsCancellingSendAll = false;
            // Counts attempts, not successes, so a transfer that throws still advances the
            // counter.
            var i = 1;

            // The loop runs over a copy, so leaving the page (which clears the list) or replacing
            // the list cannot stop it; InitializeList is called once after the loop.
            foreach (var transfert in TransfertsSource.ToList())
            {
                // Activity is reported on every iteration, so a long run of sends keeps counting
                // as user activity.
                InactivityCheckService.RaiseActivity();

                if (IsCancellingSendAll)
                {
                    break;
                }

                // Example with three pending transfers: cancelling during the second send lets it
                // finish, the loop breaks before the third, and SendAllCurrent stays at 2.
                SendAllCurrent = i;

                try
                {
                    await QuatavioDataService.Instance.SendTransfertAsync(transfert.Transfert, true);
                }
                catch (Exception ex)
                {
                    // A failed transfer is only logged; the loop moves on to the next one without
                    // a toast.
                    Logger.Log(null, ex);
                }

                i++;
            }

            // One refresh after the loop moves every transfer that completed into the completed
            // list.
            await InitializeList();
            IsSendingAll = false;
            App.IsBusy = false;
        }

        /// <summary>
        /// Asks for confirmation, removes the stored transfer identified by candidate id and test
        /// key, then reruns the full initialization to reload both lists.
        /// </summary>
        private async Task DeleteError(Transfert sender)
        {
            var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("DoYouWantToDeleteError"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
            if (!answer)
            {
                return;
            }
            await App.Database.RemoveTransfertAsync(sender.IdCandidate, sender.KeyEpreuve);
            await InitializeAsync();
        }

        async Task<bool> CheckWsOn()
        {
            return true;
        }
    }
}
