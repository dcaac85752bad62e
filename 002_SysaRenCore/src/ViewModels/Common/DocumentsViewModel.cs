/*
 * Loads the user's documents and manuals into two bindable lists for the documents screen. On
 * initialization it first syncs documents from the web service into the local database when the
 * app is online, then reads both lists back from the database. Because the lists always come from
 * the database, they still show whatever is stored locally when the sync is skipped or fails. The
 * back command returns to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Managers;
using SysaRen.Core.ViewModels.Core;
using SysaRen.Core.Views.Common;
namespace SysaRen.Core.ViewModels.Common
{
    public class DocumentsViewModel : BaseViewModel
    {
        /// <summary>
        /// Both lists start empty rather than null, so bindings have a list to show before SetLists
        /// fills them.
        /// </summary>
        private List<Document> _manuelsList = new List<Document>() ;
        private List<Document> _docsList = new List<Document>() ;

        public List<Document> ManuelsList
        {
            get => _manuelsList;
            // Replacing the whole list raises the change notification, so bound views refresh.
            set
            {
				_manuelsList = value;
				OnPropertyChanged(nameof(ManuelsList));
            }
        }

        public List<Document> DocsList
        {
            get => _docsList;
            set
            {
                _docsList = value;
                OnPropertyChanged(nameof(DocsList));
            }
        }

        #region Commands

        /// <summary>
        /// The getter builds a new command on each read.
        /// </summary>
        public ICommand BackPressed => new ActivityCommand(async () => await GoBack());

        #endregion

        #region Constructor

        public DocumentsViewModel() : base()
        {

        }

		#endregion

		private void Set_IsBusy(bool val)
		{
			IsBusy = val;
		}
		/// <summary>
		/// The order matters: SetLists runs only after the download has finished writing, so the
		/// lists include freshly synced documents.
		/// </summary>
		public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await DownloadAsync(App.CurrentUser.Identifiant);
            await SetLists();
        }

        /// <summary>
        /// Nothing happens when the identifier is null or empty, or when the network or web service
        /// is unavailable. In those cases the busy flag is never touched.
        /// </summary>
        private async Task DownloadAsync(string identifiant, bool isToAdd = false)
        {
            if (string.IsNullOrEmpty(identifiant)) return;

            if (App.IsConnectedToNetwork && App.IsWsOn)
            {
                try
                {
                    Set_IsBusy(true);
                    var _loginManager = DependencyService.Get<ILoginManager>();
                    var localDocumentList = await App.Database.GetAllDocumentsAsync();
                    // When documents are already stored, that local list is passed to the service
                    // call. On an empty or null local table, the call is made with the token
                    // alone.
                    if (localDocumentList != null && localDocumentList.Any())
                    {
                        var wsDocumentList = await RunSafe(async () => await _loginManager.GetDocumentsList(App.Jeton, localDocumentList));
                        if (wsDocumentList != null && wsDocumentList.Any())
                        {
                            foreach (var wsDocument in wsDocumentList)
                            {
                                // Each insert has its own try, so a failing document is logged
                                // with its id, label and path while the remaining documents are
                                // still saved.
                                try
                                {
                                    // InsertOrReplace overwrites the row that has the same primary
                                    // key, so documents returned again update their row instead of
                                    // duplicating it.
                                    await App.Database.Connection.InsertOrReplaceAsync(wsDocument);
                                }
                                catch (Exception e)
                                {
                                    await Logger.LogErrorWithAttachementAsync(e, new Dictionary<string, string>()
                                    {
                                        {"wsDocumentId", $"{wsDocument?.Id}" },
                                        {"wsDocumentLibelle", $"{wsDocument?.Libelle}" },
                                        {"wsDocumentFilePath", $"{wsDocument?.FilePath}" },
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        var wsDocumentList = await RunSafe(async () => await _loginManager.GetDocumentsList(App.Jeton));
                        if (wsDocumentList != null && wsDocumentList.Any())
                        {
                            foreach (var wsDocument in wsDocumentList)
                            {
                                try
                                {
                                    await App.Database.Connection.InsertOrReplaceAsync(wsDocument);
                                }
                                catch (Exception e)
                                {
                                    await Logger.LogErrorWithAttachementAsync(e, new Dictionary<string, string>()
                                    {
                                        {"wsDocumentId", $"{wsDocument?.Id}" },
                                        {"wsDocumentLibelle", $"{wsDocument?.Libelle}" },
                                        {"wsDocumentFilePath", $"{wsDocument?.FilePath}" },
                                    });
                                }
                            }
                        }
                    }
                    // The busy flag is cleared on success here and again in the outer catch, so an
                    // exception does not leave the screen busy.
                    Set_IsBusy(false);
                }
                catch (Exception e)
                {
                    Logger.Log(null, e);
                    Set_IsBusy(false);
                }
            }
        }

        public async Task SetLists()
        {
            DocsList = await App.Database.GetDocumentsUtilesAsync();
            ManuelsList = await App.Database.GetManuelsAsync();
        }

        private async Task GoBack()
        {
            // Tablets get the tablet variant of the main menu. Both branches push a new page onto
            // the navigation stack.
            if (App.IsTablet)
            {
                await App.NavPage.PushAsync(new MainMenuPageT());
            }
            else
            {
                await App.NavPage.PushAsync(new MainMenuPage());
            }
        }
    }
}
