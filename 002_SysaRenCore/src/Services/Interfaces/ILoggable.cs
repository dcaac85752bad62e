/*
 * Contract for objects that render themselves as a log string.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface ILoggable
    {
        string GetLogString();
    }
}
