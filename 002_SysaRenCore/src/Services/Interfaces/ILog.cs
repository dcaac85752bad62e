/*
 * Contract for logging with an optional lazily built message, exception and string properties,
 * plus error logging with an attachment in sync and async forms; each call reports a bool.
 */
using System.Threading.Tasks;

namespace SysaRen.Core.Services.Interfaces
{
    public interface ILog
    {
        bool Log(System.Func<string> messageFunc = null, System.Exception exception = null, System.Collections.Generic.Dictionary<string,string> properties = null);
        bool LogErrorWithAttachement(System.Exception exception, System.Collections.Generic.Dictionary<string, string> properties = null, string attachementContent = null);
        Task<bool> LogErrorWithAttachementAsync(System.Exception exception, System.Collections.Generic.Dictionary<string, string> properties = null);
    }
}
