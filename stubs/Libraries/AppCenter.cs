// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes): telemetry is not sent anywhere; what the
// app gives is recorded in memory (UserId, Enabled, Analytics.Events, Crashes.Errors) for tests to look at.
// Only the members SysaRen calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Enabled { get; private set; }

        public static string UserId { get; private set; }

        /// <summary>
        /// Only sets Enabled: appSecret and services are ignored and nothing is started or sent,
        /// unlike App Center, which starts the given services with the secret.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) => Enabled = true;

        public static Task SetEnabledAsync(bool enabled)
        {
            Enabled = enabled;
            return Task.CompletedTask;
        }

        public static void SetUserId(string userId) => UserId = userId;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<(string Name, IDictionary<string, string> Properties)> _events = new List<(string, IDictionary<string, string>)>();

        public static IReadOnlyList<(string Name, IDictionary<string, string> Properties)> Events => _events;

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (_events)
                _events.Add((name, properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
        public string Text { get; private set; }
        public string FileName { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
            => new ErrorAttachmentLog { Text = text, FileName = fileName };
    }

    public static class Crashes
    {
        static readonly List<(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments)> _errors =
            new List<(Exception, IDictionary<string, string>, ErrorAttachmentLog[])>();

        public static IReadOnlyList<(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments)> Errors => _errors;

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            lock (_errors)
                _errors.Add((exception, properties, attachments));
        }
    }
}
