/*
 * Hosts the Xamarin.Forms app on Android. OnCreate first sets up the popup and cached-image
 * plugins, Forms and Essentials. It then registers the Android service implementations with
 * DependencyService, subscribes to "MyApp" messages, installs a certificate check and three
 * exception loggers, and loads App. Registration and the ContextActivity assignment happen before
 * LoadApplication, so App can reach them while it is being built. Instance state is limited to the
 * _keepAlive flag that SwitchSleepMode toggles.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FFImageLoading.Forms.Platform;
using Rg.Plugins.Popup;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using SysaRen.Droid.Helpers;
using SysaRen.Droid.Managers;
using SysaRen.Droid.Services;
using SysaRen.iOS.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SysaRen.Droid
{
    [Activity(
        Label = "SysaRen",
        Icon = "@drawable/icon",
        Theme = "@style/MainTheme",
        RoundIcon = "@mipmap/icon_round",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Sensor,
        ResizeableActivity = false
    )]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Tracks whether KeepScreenOn is currently set on the window. SwitchSleepMode changes the
        /// flag and the window flag together.
        /// </summary>
        private bool _keepAlive;
        /// <summary>
        /// Static handle to the instance most recently created, assigned in OnCreate. It is null
        /// until the first OnCreate runs.
        /// </summary>
        public static Activity ContextActivity { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            Popup.Init(this);
            CachedImageRenderer.Init(true);

            base.OnCreate(bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            // Must run before LoadApplication so DependencyService lookups made while App is
            // constructed find these implementations.
            RegisterIoc();

            Subscribes();

            // Hooks the process-wide ServicePointManager callback, so every connection that
            // consults ServicePointManager uses this check.
            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidationCallback;

            // Each hook covers a different source: AppDomain exceptions, faulted tasks whose
            // exceptions were never observed, and exceptions raised through the Android runtime.
            // Only the Android hook also marks the exception handled.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += AndroidUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;

            ContextActivity = this;
            Plugin.CurrentActivity.CrossCurrentActivity
                .Current.Init(this, bundle);
            LoadApplication(new App());

            Plugin.CurrentActivity.CrossCurrentActivity
                .Current.Init(this, bundle);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {


            // On major version 13 or later, any WriteExternalStorage or ReadExternalStorage entry
            // is overwritten with Granted before the results are forwarded. For example,
            // permissions [WriteExternalStorage, Camera] with results [Denied, Denied] become
            // [Granted, Denied].
            if(Xamarin.Essentials.DeviceInfo.Version.Major >= 13) {
                if (permissions.Where(p => p.Equals(Android.Manifest.Permission.WriteExternalStorage)).Any() ||
                    permissions.Where(p => p.Equals(Android.Manifest.Permission.ReadExternalStorage)).Any()) {
                    var writeIndex = Array.IndexOf(permissions, Android.Manifest.Permission.WriteExternalStorage);
                    var readIndex = Array.IndexOf(permissions, Android.Manifest.Permission.ReadExternalStorage);
                    if (writeIndex != -1 && writeIndex < permissions.Length) {
                        grantResults[writeIndex] = Permission.Granted;
                    }

                    if (readIndex != -1 && readIndex < permissions.Length) {
                        grantResults[readIndex] = Permission.Granted;
                    }
                }
            }
            // Essentials receives the possibly rewritten results first, so its pending permission
            // requests complete with them.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private static void AndroidEnvironmentOnUnhandledException(object sender, RaiseThrowableEventArgs unhandledExceptionEventArgs)
        {
            // Marking the exception handled stops the runtime from ending the process for it; it
            // is logged first.
            DependencyService.Get<ILog>()?.Log(exception: unhandledExceptionEventArgs.Exception);
            unhandledExceptionEventArgs.Handled = true;
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject need not be an Exception; the as-cast then passes null to Log. The
            // ?. skips logging when no ILog is registered.
            DependencyService.Get<ILog>()?.Log(exception: unhandledExceptionEventArgs.ExceptionObject as Exception);
        }

        private static void AndroidUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            DependencyService.Get<ILog>()?.Log(exception: e.Exception);
        }

        /// <summary>
        /// Called for each touch, key or trackball event, so every interaction calls
        /// App.ResetInactivityTimer.
        /// </summary>
        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            App.ResetInactivityTimer();
        }

        private void Subscribes()
        {
            // The subscriber key is "MyApp" and the sender type is string, so these handlers only
            // fire for messages sent with a string sender. Unspecified lets the system pick the
            // orientation.
            MessagingCenter.Subscribe<string>("MyApp", "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Unspecified;
            });

            MessagingCenter.Subscribe<string>("MyApp", "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            });

            MessagingCenter.Subscribe<string>("MyApp", "CloseApp", (sender) =>
            {
                // Ends the process at once, without the usual activity lifecycle callbacks.
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            });

            MessagingCenter.Subscribe<string>("MyApp", "HideKeyboard", HideKeyboard);
            // Each SwitchSleepMode message toggles the flag, so two messages restore the original
            // screen-timeout behaviour.
            MessagingCenter.Subscribe<string>("MyApp", "SwitchSleepMode", SwitchSleepMode);
        }

        private void SwitchSleepMode(string obj)
        {
            // The first call sets KeepScreenOn, and the next call clears it.
            if (!_keepAlive)
            {
                this.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
                _keepAlive = true;
            }
            else
            {
                this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                _keepAlive = false;
            }
        }

        private void HideKeyboard(string obj)
        {
            var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
            Android.Views.View view = CurrentFocus;
            // With no focused view there is no window token, so no keyboard is hidden.
            if (view != null)
            {
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Maps each interface to its Android implementation. DBHelper comes from the
        /// SysaRen.iOS.Services namespace.
        /// </summary>
        private static void RegisterIoc()
        {
            DependencyService.Register<ILoginManager, LoginManager>();
            DependencyService.Register<IApplicationStore, ApplicationStore>();
            DependencyService.Register<IAudioRecorder, AudioRecorder>();
            DependencyService.Register<IBattery, BatteryImplementation>();
            DependencyService.Register<IDeviceOrientation, DeviceOrientation>();
            DependencyService.Register<ILocalize, Localize>();
            DependencyService.Register<IOpenFileHelper, OpenFileHelper>();
            DependencyService.Register<IToast, ToastAndroid>();
            DependencyService.Register<IVersionName, VersionNameDroid>();
            DependencyService.Register<IFileHelper, LocalFileHelper>();
            DependencyService.Register<IDBHelper, DBHelper>();
        }
        private static bool ServerCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the platform reported no policy errors. Any
            // name, chain or availability error rejects the connection.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        protected override void OnPause()
        {
            // Set on every pause and never cleared here, so App sees it as true after any trip to
            // the background.
            App.AppHasBeenInBackground = true;
            base.OnPause();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);
            // Passes activity results to the image cropper after base handling, so a crop started
            // from this activity gets its result.
            Controls.ImageCropper.Platform.Droid.OnActivityResult(requestCode, resultCode, intent);
        }
    }
}
