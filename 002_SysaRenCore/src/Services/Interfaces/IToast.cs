/*
 * Contract for short and long toast messages, each in a void form and an awaitable form.
 */
using System.Threading.Tasks;

namespace SysaRen.Core.Services.Interfaces
{
    public interface IToast
    {
        void LongAlert(string message);
        void ShortAlert(string message);
        Task LongAlertAsync(string message);
        Task ShortAlertAsync(string message);
    }
}
