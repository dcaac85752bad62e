// Stand-in for Mono.Android's Android.App namespace: Activity and its life cycle, the [Activity] attribute,
// the Application context. The life cycle is driven by SysaRen.Stubs.Android.ActivityHost.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using SysaRen.Stubs.Android;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool ResizeableActivity { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Activity : Context
    {
        /// <summary>
        /// Here setting this only stores the value; on Android it changes the activity's screen
        /// orientation.
        /// </summary>
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public Window Window { get; } = new Window();

        /// <summary>The focused view; a headless window holds no native view, so none.</summary>
        public View CurrentFocus => null;

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnUserInteraction() { }
        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            IsFinishing = true;
            // Here the pause, stop and destroy callbacks run inside this call; on Android,
            // finish() returns first and they run later on the main thread.
            ActivityHost.Finish(this);
        }

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
    }

    /// <summary>The app's process-wide context.</summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }
}
