// Stand-in for Android's activity manager: starts activities and runs their life cycle (create, start, resume,
// pause, stop, destroy), keeps the back stack, and delivers the hardware back key and user interaction.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;

namespace SysaRen.Stubs.Android
{
    public static class ActivityHost
    {
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>The activity in front, or null when the app has none.</summary>
        public static Activity Current => stack.Count > 0 ? stack[stack.Count - 1] : null;

        /// <summary>
        /// What Android does when the launcher starts the app: creates the activity, then OnCreate(null), OnStart,
        /// OnResume. The calling thread becomes the main thread if none is attached yet. Activities that this one
        /// starts are started from the main looper, as on Android.
        /// </summary>
        public static Activity Launch(Type activityType)
        {
            if (!MainLooper.IsAttached) MainLooper.Attach();
            return Start(activityType);
        }

        /// <summary>The hardware back key.</summary>
        public static void Back() => Current?.OnBackPressed();

        /// <summary>A touch on the screen.</summary>
        public static void UserInteraction() => Current?.OnUserInteraction();

        /// <summary>Context.StartActivity: an activity of the app (posted to the main looper), or an outside app.</summary>
        internal static void StartActivity(Intent intent)
        {
            if (intent.ComponentType != null)
                MainLooper.Post(() => Start(intent.ComponentType));
            else
                OutsideApp(intent.Target ?? intent);
        }

        static Activity Start(Type activityType)
        {
            var previous = Current;
            var activity = (Activity)Activator.CreateInstance(activityType);
            previous?.PerformPause();
            stack.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            if (previous != null && stack.Contains(previous))
            {
                previous.PerformStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    previous.Finish();
            }
            return activity;
        }

        /// <summary>Activity.Finish: the activity leaves the stack; the one below comes back; with none left the app closes.</summary>
        internal static void Finish(Activity activity)
        {
            if (!stack.Contains(activity)) return;
            var wasCurrent = activity == Current;
            if (wasCurrent)
            {
                activity.PerformPause();
                activity.PerformStop();
            }
            stack.Remove(activity);
            activity.PerformDestroy();
            if (stack.Count == 0)
                DeviceState.Close();
            else if (wasCurrent)
            {
                Current.PerformStart();
                Current.PerformResume();
            }
        }

        /// <summary>An intent no activity of the app answers: the device's viewer opens the file or the address.</summary>
        static void OutsideApp(Intent intent)
        {
            var data = intent.Data;
            DeviceOutput.Write(data?.FilePath != null ? "[open] " + data.FilePath : "[uri] " + data);
            AwayAndBack();
        }

        /// <summary>Another app's screen comes in front (the activity pauses and stops); the user comes back (it starts and resumes).</summary>
        internal static void AwayAndBack()
        {
            var activity = Current;
            MainLooper.Post(() =>
            {
                if (activity == null || activity != Current) return;
                activity.PerformPause();
                activity.PerformStop();
                activity.PerformStart();
                activity.PerformResume();
            });
        }

        internal static void Clear() => stack.Clear();
    }
}
