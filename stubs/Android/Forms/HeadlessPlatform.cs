// Stand-in for Xamarin.Forms.Platform.Android's platform services, device info, ticker and system resources:
// what Forms asks of the platform, answered by a device with no screen (main-thread work goes to MainLooper).
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaRen.Stubs.Android
{
    internal sealed class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLooper.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => MainLooper.StartTimer(interval, callback);
        public Ticker CreateTicker() => new LooperTicker();
        // The app's own assemblies: those of the load context the device runs it in, as a process holds only its own.
        public Assembly[] GetAssemblies() => System.Linq.Enumerable.ToArray(System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(HeadlessPlatformServices).Assembly).Assemblies);
        public void OpenUriAction(Uri uri) => DeviceOutput.Write("[uri] " + uri);
        public void QuitApplication() => global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());

        /// <summary>Font sizes in device-independent units, the usual sizes of text on an Android phone.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>No native view measures anything on a screenless device.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    /// <summary>Screen metrics: a 1080x1920 phone at 3x, or a 1600x2560 tablet at 2x; orientation from DeviceState.</summary>
    internal sealed class HeadlessDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceState.IsLandscape ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
        }

        public override double ScalingFactor => DeviceState.IsTablet ? 2 : 3;
        public override Size PixelScreenSize => DeviceState.IsTablet ? new Size(1600, 2560) : new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
    }

    /// <summary>Animation frames every 16 ms from the main looper while Forms has animations running.</summary>
    internal sealed class LooperTicker : Ticker
    {
        int run;

        protected override void EnableTimer()
        {
            var current = ++run;
            MainLooper.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (current == run) SendSignals();
                return current == run;
            });
        }

        protected override void DisableTimer() => run++;
    }

    /// <summary>The app's own storage, in files/ of the device's data folder.</summary>
    internal sealed class AppStorage : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(DeviceState.DataFolder, "files", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>The platform's system resources (Device.Styles): SysaRen's pages use none, so an empty dictionary.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
