/*
 * Contract to start and stop an inactivity watch and to report user activity.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IInactivityCheckService
    {
        void RaiseActivity();
        void StartInactivityCheck();
        void StopInactivtyCheck();
    }
}
