/*
 * Contract for starting, stopping and restarting a telemetry service, choosing separately whether
 * diagnostics and analytics are enabled.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IAppCenterConfiguratorService
    {
        bool IsInitialized { get; }
        bool IsAnanlyticsEnabled { get; }
        bool IsDiagnosticsEnabled { get; }

        void Initialize(bool initDiagnotics, bool initAnalytics);
        void ShutDown();
        void Restart(bool initDiagnotics, bool initAnalytics);
    }
}
