/*
 * Log sends a message to Analytics or an exception to Crashes. LogErrorWithAttachement always
 * reports to Crashes, with an optional text file. Both merge properties through
 * WithExceptionProperties, and the bool tells whether the AppCenter call returned without
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SysaRen.Core.Exceptions;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Services
{
    /// <summary>
    /// Logs through AppCenter: a message goes to Analytics, an exception to Crashes, each with its
    /// properties. A failure to log is never thrown into the caller.
    /// </summary>
    public class AppCenterLogService : ILog
    {
        /// <summary>
        /// An exception takes precedence, so messageFunc is not called when one is given. With
        /// neither, nothing is logged and false is returned. A throw from messageFunc is caught
        /// like any AppCenter failure.
        /// </summary>
        public bool Log(Func<string> messageFunc = null, Exception exception = null, Dictionary<string, string> properties = null)
        {
            try
            {
                if (exception != null)
                {
                    Crashes.TrackError(exception, WithExceptionProperties(exception, properties));
                }
                else if (messageFunc != null)
                {
                    Analytics.TrackEvent(messageFunc(), properties);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool LogErrorWithAttachement(Exception exception, Dictionary<string, string> properties = null, string attachementContent = null)
        {
            try
            {
                // Null content gives an empty attachment array; otherwise the text is attached as
                // one file named attachement.txt.
                var attachments = attachementContent == null
                    ? new ErrorAttachmentLog[0]
                    : new[] { ErrorAttachmentLog.AttachmentWithText(attachementContent, "attachement.txt") };
                Crashes.TrackError(exception, WithExceptionProperties(exception, properties), attachments);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Task<bool> LogErrorWithAttachementAsync(Exception exception, Dictionary<string, string> properties = null)
        {
            // This runs on the thread pool and passes no attachment content, so errors logged this
            // way carry no attachment.
            return Task.Run(() => LogErrorWithAttachement(exception, properties));
        }

        /// <summary>
        /// A SysaRenException carries its own AppCenter properties; the caller's are added to them.
        /// </summary>
        private static Dictionary<string, string> WithExceptionProperties(Exception exception, Dictionary<string, string> properties)
        {
            // The exception's properties are copied, so its own dictionary is left unchanged. A
            // caller key overwrites a matching one: {Screen: A} plus the caller's {Screen: B}
            // gives Screen B.
            var all = new Dictionary<string, string>((exception as SysaRenException)?.AppCenterProperties ?? new Dictionary<string, string>());
            foreach (var property in properties ?? new Dictionary<string, string>())
                all[property.Key] = property.Value;
            return all;
        }
    }
}
