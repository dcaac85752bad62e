// Stand-in for the Android-only members of the plug-ins SysaRen's Android head initialises: Rg.Plugins.Popup,
// FFImageLoading.Forms, Plugin.CurrentActivity, Controls.ImageCropper and Xamarin.Essentials. On the headless
// device their shared parts (in the other stand-ins) need no platform set-up, so the set-up calls only record
// what Android would hand them.
using Android.App;
using Android.Content;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>On Android this hooks the popup stack into the activity; the stand-in's popup stack needs no hook.</summary>
        public static void Init(Context context) { }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        /// <summary>On Android this registers the image renderer; a headless device renders no image.</summary>
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; private set; }
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}

namespace Controls.ImageCropper.Platform
{
    public static class Droid
    {
        /// <summary>On Android the crop screen's result comes back here; the stand-in cropper crops without a screen.</summary>
        public static void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>On Android this gives Essentials the activity, from which it starts other apps' screens.</summary>
        public static void Init(Activity activity, Bundle bundle) => Launcher.AwayAndBack = SysaRen.Stubs.Android.ActivityHost.AwayAndBack;

        /// <summary>On Android this completes Essentials' pending permission requests; the stand-in's complete at once.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
