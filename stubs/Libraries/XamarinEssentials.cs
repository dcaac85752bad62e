// Stand-in for the platform part of Xamarin.Essentials (its netstandard package only throws): the members
// SysaRen calls, on the device stand-in. Folders follow the device data folder (HOME); outside-the-app actions
// are written through DeviceOutput; SetNetworkAccess is the hook for the device's network state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SysaRen.Stubs;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Hook for the device stand-in: the network goes on or off.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (access == NetworkAccess)
                return;
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Granted
    }

    /// <summary>The device grants every permission the app asks for.</summary>
    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class Microphone : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(PermissionStatus.Granted);
    }

    public static class DeviceInfo
    {
        /// <summary>The Android version of the device stand-in.</summary>
        public static Version Version { get; } = new Version(13, 0);
    }

    public static class FileSystem
    {
        public static string CacheDirectory => DeviceFolder("cache");

        public static string AppDataDirectory => DeviceFolder("files");

        static string DeviceFolder(string name)
            => Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), name)).FullName;
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        /// <summary>Opens the device's e-mail composer with the message.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            DeviceOutput.Write($"[email] to={string.Join(",", message.To)} subject={message.Subject} attachments={message.Attachments.Count}");
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() => DeviceOutput.Write("[settings] app settings opened");
    }

    public static class ExperimentalFeatures
    {
        /// <summary>The features only unlock calls on a real device; the stand-in has nothing to unlock.</summary>
        public static void Enable(params string[] featureNames)
        {
        }
    }

    public static class Launcher
    {
        /// <summary>Set by the platform (Platform.Init): the viewer or browser comes in front of the app, and the user comes back.</summary>
        public static Action AwayAndBack { get; set; }

        /// <summary>A file URI opens the file in the device's viewer; any other URI opens in the browser.</summary>
        public static Task OpenAsync(string uri)
        {
            var parsed = new Uri(uri);
            DeviceOutput.Write(parsed.IsFile ? $"[open] {parsed.LocalPath}" : $"[uri] {uri}");
            AwayAndBack?.Invoke();
            return Task.CompletedTask;
        }
    }
}
