/*
 * Launcher activity that shows the splash theme and starts MainActivity as soon as it resumes.
 * Because NoHistory is set, it leaves the back stack, so Back never returns to the splash screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.AppCompat.App;

namespace SysaRen.Droid
{
    [Activity(  Icon = "@drawable/icon",
                Theme = "@style/MainTheme.Splash",
                RoundIcon = "@mipmap/icon_round",
                MainLauncher = true,
                NoHistory = true,
                ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
                ScreenOrientation = ScreenOrientation.Sensor
                    )]
    public class SplashScreenActivity : AppCompatActivity
    {
        protected override void OnResume()
        {
            base.OnResume();
            //  Start activity
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
