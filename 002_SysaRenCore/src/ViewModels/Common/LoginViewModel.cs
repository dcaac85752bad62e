/*
 * Drives the login screen: it holds the bound fields, the message and the busy flags, and the
 * login command picks one of three paths. It first probes the web service to set App.IsWsOn. If
 * the service answers and the network is up, it authenticates online, stores the token, the
 * profile and the encrypted password, and decides whether a data resync is needed. Otherwise it
 * checks the typed password against the user saved locally. Both successful paths end in
 * NavigateAfterLogin, which replaces the application's main page, and InitializeAsync must run to
 * reveal the view because the constructor leaves it hidden.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using static SysaRen.Core.Configuration.Config;
using SysaRen.Core.Helpers;
using Xamarin.Forms;
using SysaRen.Core.Services.Managers;
using SysaRen.Core.Services.Interfaces;
using Microsoft.AppCenter;
using System.Diagnostics;
using SysaRen.Core.Services;
using SysaRen.Core.ViewModels.Core;
using Xamarin.Essentials;

namespace SysaRen.Core.ViewModels.Common
{
    public class LoginViewModel : BaseViewModel
    {
        #region ATTRIBUTES

        /// <summary>
        /// Backing fields for the bound properties below; each setter goes through SetProperty, so
        /// a change event is raised only when the value actually changes.
        /// </summary>
        private string _username;
        private string _password;
        private string _msg;
        private bool _msgIsVisible;
        private bool _rememberMe;
        private bool _viewIsVisible;
        private bool _activityIndicatorIsVisible;
        private bool _buttonIsEnable;

        #region Login

        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string Msg
        {
            get => _msg;
            set => SetProperty(ref _msg, value);
        }

        public bool MsgIsVisible
        {
            get => _msgIsVisible;
            set => SetProperty(ref _msgIsVisible, value);
        }

        public bool RememberMe
        {
            get => _rememberMe;
            set => SetProperty(ref _rememberMe, value);
        }

        #endregion

        #region View

        public bool ViewIsVisible
        {
            get => _viewIsVisible;
            set => SetProperty(ref _viewIsVisible, value);
        }

        public bool ActivityIndicatorIsVisible
        {
            get => _activityIndicatorIsVisible;
            set => SetProperty(ref _activityIndicatorIsVisible, value);
        }

        public bool ButtonIsEnable
        {
            get => _buttonIsEnable;
            set => SetProperty(ref _buttonIsEnable, value);
        }

        /// <summary>
        /// Unlike the other properties, this setter raises its change event even when the value is
        /// the same; its backing field starts at true.
        /// </summary>
        public bool IsPasswordVisible
        {
            get => _isPasswordVisible;
            set   
            {
                _isPasswordVisible = value;
                this.OnPropertyChanged("IsPasswordVisible");
            }
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Command for the button "Connexion".
        /// </summary>
        public ICommand LoginCommand
        {
            // Each read of the property builds a new ActivityCommand, so a binding gets a fresh
            // instance every time it queries it.
            get { return new ActivityCommand(async () => await TryLoginAsync()); }
        }
        public ICommand SwitchLanguage
        {
            get { return new ActivityCommand(async () => await ModifyLanguage()); }
        }

        public ICommand ShowPassword
        {
            get { return new ActivityCommand(SwitchPasswordVisibility); }
        }

        #endregion

        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Read once when the instance is built, from the globally registered IVersionName service.
        /// </summary>
        public string AppVersionName { get; set; } = $"version {DependencyService.Get<IVersionName>(DependencyFetchTarget.GlobalInstance).VersionName}";
        #endregion

        private bool _isPasswordVisible = true;
        /// <summary>
        /// Resolves the login manager from the DependencyService and keeps the view and the
        /// activity indicator hidden until InitializeAsync reveals the form.
        /// </summary>
        public LoginViewModel()
        {
            _loginManager = DependencyService.Get<ILoginManager>();
            ViewIsVisible = false;
            ActivityIndicatorIsVisible = false;
        }
        #region Methods

        /// <summary>
        /// Reveals the form, enables the button, clears any message, shows the password in clear
        /// and pre-fills the username saved by the last login.
        /// </summary>
        public override Task InitializeAsync()
        {
            base.InitializeAsync();
            Set_ViewToVisible();
            IsPasswordVisible = true;

            if (!string.IsNullOrEmpty(Settings.Username))
            {                
                Username = Settings.Username;
            }

            return Task.CompletedTask;
        }


        private void SwitchPasswordVisibility()
        {
            IsPasswordVisible = !_isPasswordVisible;
        }

        /// <summary>
        /// The current texts of the six known messages are read before the resource file is
        /// switched, so Msg can be matched in the old language and replaced by the same key in the
        /// new one. Any other message, such as one returned by the web service, is cleared to an
        /// empty string, and a null Msg is left untouched.
        /// </summary>
        private async Task ModifyLanguage()
        {
            var loginsInvalid = ResxHelper.GetString("UsernameOrPasswordIsInvalid");
            var empty = ResxHelper.GetString("UsernameOrPasswordIsEmpty");
            var passInvalid = ResxHelper.GetString("PasswordIsInvalid");
            var noInternet = ResxHelper.GetString("NoInternet");
            var timeIsOut = ResxHelper.GetString("Timeout");
            var wsOffline = ResxHelper.GetString("WebServiceOffline");

            await ResxHelper.Switch_ResxFile();

            if (Msg == null) return;

            if (Msg == loginsInvalid) Msg = ResxHelper.GetString("UsernameOrPasswordIsInvalid");
            else if (Msg == empty) Msg = ResxHelper.GetString("UsernameOrPasswordIsEmpty");
            else if (Msg == passInvalid) Msg = ResxHelper.GetString("PasswordIsInvalid");
            else if (Msg == noInternet) Msg = ResxHelper.GetString("NoInternet");
            else if (Msg == timeIsOut) Msg = ResxHelper.GetString("Timeout");
            else if (Msg == wsOffline) Msg = ResxHelper.GetString("WebServiceOffline");
            else Msg = "";
        }

        private void Set_ViewToVisible()
        {
            ButtonIsEnable = true;
            ViewIsVisible = true;
            Msg = string.Empty;
            MsgIsVisible = false;
        }

        /// <summary>
        /// Disabling the button and clearing the message first keeps a second tap from starting
        /// another attempt while this one is still running.
        /// </summary>
        private async Task TryLoginAsync()
        {
            App.IsWsOn = false;
            Msg = "";
            MsgIsVisible = false;
            ButtonIsEnable = false;

            // The returned value is not used; App.IsWsOn is set next only from whether
            // App.WebMethod_Connect_Message is non-null.
            string value = await RunSafeTestWS(async () => await _loginManager.ConnectAsync("", ""));

            App.IsWsOn = App.WebMethod_Connect_Message != null;

            // The empty-field check applies only when the service answered; with the service down,
            // empty fields fall through to the local check in the last branch.
            if (App.IsWsOn && (string.IsNullOrEmpty(_username) || string.IsNullOrEmpty(_password)))
            {
                Msg = ResxHelper.GetString("UsernameOrPasswordIsEmpty");
                MsgIsVisible = true;
                ButtonIsEnable = true;
            }
            else if (App.IsWsOn && App.IsConnectedToNetwork)
            {
                ActivityIndicatorIsVisible = true;

                // Times the online attempt so the catch block can tell a slow failure from a fast
                // one.
                Stopwatch sw = new Stopwatch();
                sw.Start();

                try
                {
                    //  Login
                    var jeton = await RunSafe(async () => await _loginManager.ConnectAsync(_username, _password));


                    #region Login & Password true
                    // A null token means authentication failed; the message then comes from
                    // App.WebMethod_Connect_Message, or from WebServiceOffline when that is empty.
                    if (jeton != null)
                    {
                        App.UserIsLoggedOut = false;
                        App.Jeton = jeton;

                        VersionHelper.Do_ApplicationVersionChecking();


                        var connectedUser = await RunSafe(() => _loginManager.RetrieveProfil(jeton));


                        App.CurrentUser = connectedUser;

                        AppCenter.SetUserId(App.CurrentUser?.IdCentrePassation.ToString());

                        #region Encrypt Password
                        // The profile saved below keeps the password in encrypted form, and the
                        // offline branch decrypts it and compares it on a later login without
                        // network.
                        App.CurrentUser.Password = Cryptos.Encrypt(_password, "abcd");
                        #endregion

                        #region MAJ Version
                        var localUser = await App.Database.GetUserAsync(_username);
                        App.LocalUser = localUser;

                        bool needToMajDb = false;
                        // A resync is only considered for a user new to this device or whose email
                        // changed. It is needed when no sync ever ran, when DelayToResyncMin has
                        // elapsed since the last one, or when a different username did the last
                        // sync. Example: with DelayToResyncMin 60, a sync at 10:00 UTC and now
                        // 11:30 UTC, 10:00 plus 60 minutes is 11:00, and 11:00 <= 11:30, so
                        // needToMajDb is true.
                        if (localUser == null || connectedUser.Email != localUser.Email)
                        {
                            var lastSynchronisation = await Settings.GetLastSynchroAsync();
                            var lastSynchroUsername = await Settings.GetUsernameLastSynchroAsync();
                            needToMajDb = (
                                lastSynchronisation == DateTime.MinValue ||
                                lastSynchronisation.AddMinutes(AppConfig.DelayToResyncMin) <= DateTime.UtcNow ||
                                lastSynchroUsername != _username);

                            // if the username is different, reset the last synchro date
                            if (lastSynchroUsername != _username) await Settings.SetLastSynchroAsync(default);
                        }
                        // MainMenuViewModel.InitializeAsync reads this flag to decide whether to
                        // reload all data and purge transfers.
                        App.NeedToMajData = needToMajDb;

                        await App.Database.SaveUserAsync(App.CurrentUser);
                        #endregion Version

                        #region Navigation RespRegion or CE
                        //  Close Activity
                        Settings.Username = _username;
                        Settings.Jeton = App.Jeton;
                        ActivityIndicatorIsVisible = false;

                        if (_rememberMe) RegisterLoginAndPasswordInSettings();

                        Password = string.Empty; // So, if the user logs out, then it won't automatically log in.

                        await NavigateAfterLogin();
                        #endregion Navigation RespRegion or CE
                    }
                    #endregion
                    #region Login OK and Password false
                    else
                    {
                        ActivityIndicatorIsVisible = false;
                        Msg = string.IsNullOrEmpty(App.WebMethod_Connect_Message) ? SysaRen.Core.Resources.Resources.WebServiceOffline : App.WebMethod_Connect_Message;
                        Logger.Log(() => "Erreur de connexion", null, new Dictionary<string, string> { { "Message", Msg } });
                        MsgIsVisible = true;
                        ButtonIsEnable = true;
                    }
                    #endregion
                }
                catch (Exception e)
                {
                    Logger.Log(null, e, null);

                    ActivityIndicatorIsVisible = false;
                    // Example: with TriggerTimeoutMsgMs set to 10000, a failure after 12000 ms
                    // shows Timeout, and one after 3000 ms shows WebServiceOffline.
                    if (sw.ElapsedMilliseconds > AppConfig.TriggerTimeoutMsgMs)
                    {
                        Msg = ResxHelper.GetString("Timeout");
                    }
                    else
                    {
                        Msg = SysaRen.Core.Resources.Resources.WebServiceOffline;
                    }
                    
                    MsgIsVisible = true;
                    ButtonIsEnable = true;
                }
                sw.Stop();
                sw = null;
            }
            else
            {
                // Only check local login/password

                var localUser = await App.Database.GetUserAsync(_username);
                var lastSynchroUsername = await Settings.GetUsernameLastSynchroAsync();

                if (localUser != null && localUser.Identifiant == lastSynchroUsername) // condition for skipping errors like UsernameOrPasswordIsInvalid (when there is no connection to the database) - this occurs when a CE registers on another device (other than the one where it was authenticated last time)
                {
                    // Offline login succeeds only when the stored password decrypts to exactly the
                    // typed one, using an ordinal, case-sensitive comparison.
                    if (string.Equals(Cryptos.Decrypt(localUser.Password, "abcd"), _password))
                    {
                        ActivityIndicatorIsVisible = false;

                        #region Navigation RespRegion or CE
                        if (_rememberMe) RegisterLoginAndPasswordInSettings();

                        App.CurrentUser = localUser;
                        AppCenter.SetUserId(App.CurrentUser?.IdCentrePassation.ToString());
                        Settings.Username = _username;
                        // No server call happens on this path, so the token saved by the last
                        // online login is reused.
                        App.Jeton = Settings.Jeton;
                        Password = string.Empty; // So, if the user logs out, then it won't automatically log in.
                        await NavigateAfterLogin();
                        #endregion Navigation RespRegion or CE
                    }
                    else
                    {
                        // Password invalid :
                        ActivityIndicatorIsVisible = false;
                        // The user is known locally but the password does not match, so the button
                        // is re-enabled for another try.
                        Msg = ResxHelper.GetString("PasswordIsInvalid");
                        MsgIsVisible = true;
                        ButtonIsEnable = true;
                    }
                }
                else
                {
                    // slot n°4 (no Internet, no user in DB) return
                    
                    ActivityIndicatorIsVisible = false;
                    // Reached when there is no local user, or the local user is not the one who
                    // did the last sync.
                    Msg = ResxHelper.GetString("NoInternet");
                    MsgIsVisible = true;
                    ButtonIsEnable = true;
                }
            }
        }

        /// <summary>
        /// Only the username and the token are written to Settings; the password itself is not
        /// stored there.
        /// </summary>
        private void RegisterLoginAndPasswordInSettings()
        {
            Settings.Username = _username;
            Settings.Jeton = App.Jeton;
        }

        /// <summary>
        /// The inactivity check starts before the permission check, so it runs even when navigation
        /// is refused. Centre managers get MainRCPage; other users get MainPage on phones and
        /// MainPageT on tablets. Without camera and storage permissions the main page stays
        /// unchanged, an alert is shown and the system settings screen is opened.
        /// </summary>
        private async Task NavigateAfterLogin()
        {
            InactivityCheckService.StartInactivityCheck();

            if (await PermissionsHelper.CheckPermissionsForCameraAndStorage())
            {                
                if (App.CurrentUser.ProfilGestionnaireCentre)
                {
                    Application.Current.MainPage = new NavigationPage(new Views.RespCentre.MainRCPage());
                }
                else
                {
                    if (!App.IsTablet)
                    {
                        Application.Current.MainPage = new NavigationPage(new Views.MainPage());
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new Views.MainPageT());
                    }
                }
            }
            else
            {
                await App.NavPage.CurrentPage?.DisplayAlert(ResxHelper.GetString("Information"), ResxHelper.GetString("AllPermissions"), ResxHelper.GetString("OK"), ResxHelper.GetString("Close"));
                AppInfo.ShowSettingsUI();
            }
        }

        #endregion
    }
}
