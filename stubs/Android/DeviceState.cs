// Stand-in for the state of an Android device (data folder, kind, battery, orientation, whether the app runs):
// the device stand-in and the tests set it, the Android stand-in reads it.
using System;
using System.IO;
using Xamarin.Forms.Internals;

namespace SysaRen.Stubs.Android
{
    public static class DeviceState
    {
        static string dataFolder;
        static bool isLandscape;

        static DeviceState()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "SysaRen.Device");
            System.Net.Http.HttpClient.DefaultProxy = new DeviceNetwork();
        }

        /// <summary>The app's data folder; also the process's HOME (Documents/, files/, cache/ under it).</summary>
        public static string DataFolder
        {
            get => dataFolder;
            set
            {
                dataFolder = Path.GetFullPath(value);
                foreach (var sub in new[] { "Documents", "files", "cache" })
                    Directory.CreateDirectory(Path.Combine(dataFolder, sub));
                Environment.SetEnvironmentVariable("HOME", dataFolder);
            }
        }

        public static bool IsTablet { get; set; }
        public static int BatteryPercent { get; set; } = 100;
        public static bool IsCharging { get; set; }

        public static bool IsLandscape
        {
            get => isLandscape;
            set
            {
                isLandscape = value;
                if (Xamarin.Forms.Device.Info is HeadlessDeviceInfo info)
                    info.CurrentOrientation = value ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
            }
        }

        /// <summary>True once the app has closed (process killed or last activity finished).</summary>
        public static bool IsClosed { get; private set; }
        public static event Action Closed;

        /// <summary>A fresh device for a new run: no activity, an empty looper, the app not closed; the data folder stays.</summary>
        public static void Reset()
        {
            ActivityHost.Clear();
            MainLooper.Clear();
            IsClosed = false;
            BatteryPercent = 100;
            IsCharging = false;
            IsLandscape = false;
        }

        internal static void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            ActivityHost.Clear();
            MainLooper.Clear();
            Closed?.Invoke();
        }
    }
}
