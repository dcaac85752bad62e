// Stand-in for Mono.Android's Android.Content and Android.Content.PM namespaces: the context, intents, the
// sticky battery broadcast and the package manager, read from the app's AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using SysaRen.Stubs.Android;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";

        /// <summary>The app's private files folder: files/ in the device's data folder.</summary>
        public Java.IO.File FilesDir
        {
            get
            {
                var dir = Path.Combine(DeviceState.DataFolder, "files");
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        public string PackageName => AppManifest.PackageName;
        public PackageManager PackageManager { get; } = new PackageManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                // Android answers many more names; here only these two give a service and any
                // other name gives null.
                case InputMethodService: return new InputMethodManager();
                case WindowService: return new WindowManager();
                default: return null;
            }
        }

        /// <summary>With a null receiver, returns the last sticky broadcast that matches the filter (the battery's).</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            // The receiver is ignored here, so unlike on Android it is never registered or called;
            // any filter but the battery's gives null.
            if (filter.Action != Intent.ActionBatteryChanged) return null;
            return new Intent(Intent.ActionBatteryChanged)
                .PutExtra(BatteryManager.ExtraLevel, DeviceState.BatteryPercent)
                .PutExtra(BatteryManager.ExtraScale, 100)
                .PutExtra(BatteryManager.ExtraStatus, (int)(DeviceState.IsCharging ? (DeviceState.BatteryPercent >= 100 ? BatteryStatus.Full : BatteryStatus.Charging) : BatteryStatus.Discharging))
                .PutExtra(BatteryManager.ExtraPlugged, DeviceState.IsCharging ? (int)BatteryPlugged.Ac : 0);
        }

        public void StartActivity(Intent intent) => ActivityHost.StartActivity(intent);

        /// <summary>The device's other apps read any file they are handed, so there is nothing to grant.</summary>
        public void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) => Action = action;
        internal string Action { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        const string ActionChooser = "android.intent.action.CHOOSER";

        /// <summary>
        /// Only int extras exist in this stub, while an Android intent holds values of any bundle
        /// type.
        /// </summary>
        readonly Dictionary<string, int> extras = new Dictionary<string, int>();

        public Intent(Context packageContext, Type type) => ComponentType = type;
        public Intent(string action) => Action = action;

        internal string Action { get; }
        internal Type ComponentType { get; }
        internal Intent Target { get; private set; }
        internal Android.Net.Uri Data { get; private set; }
        internal string MimeType { get; private set; }
        internal ActivityFlags Flags { get; private set; }

        /// <summary>
        /// The title is dropped here; Android keeps it on the chooser intent as its title extra.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { Target = target };

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            MimeType = type;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var value) ? value : defaultValue;

        internal Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        GrantPrefixUriPermission = 0x80,
        NewTask = 0x10000000,
        NoHistory = 0x40000000,
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
        Sensor = 4,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x10000,
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The installed app's package, as its manifest declares it.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Android throws PackageManager.NameNotFoundException; this stub throws
            // InvalidOperationException instead, so a catch of the Android type will not see it.
            // The flags are ignored.
            if (packageName != AppManifest.PackageName)
                throw new InvalidOperationException("NameNotFoundException: " + packageName);
            return new PackageInfo { PackageName = AppManifest.PackageName, VersionName = AppManifest.VersionName };
        }

        /// <summary>The device has one outside app, a viewer that opens any file or address it is handed.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var found = new List<ResolveInfo>();
            if (intent.Action == Intent.ActionView && intent.Data != null)
                found.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = "viewer" } });
            return found;
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }
}
