/*
 * Starts App Center with Analytics, Crashes or both, chosen by two flags, and records which
 * services were requested. Initialize does nothing once IsInitialized is set or when both flags
 * are false. ShutDown clears all three flags and disables App Center, so Restart can run
 * Initialize again with new choices.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Services
{
    public class AppCenterConfiguratorService : IAppCenterConfiguratorService
    {
		public bool IsInitialized { get; private set; }
		public bool IsAnanlyticsEnabled { get; private set; }
        public bool IsDiagnosticsEnabled { get; private set; }

		public void Initialize(bool initDiagnotics, bool initAnalytics)
		{
            if (!this.IsInitialized && (initDiagnotics || initAnalytics))
            {
                if (initDiagnotics && initAnalytics)
                {
                    AppCenter.Start(GetAppCenterSecret(), typeof(Analytics), typeof(Crashes));
                }
                else if (initDiagnotics)
                {
                    AppCenter.Start(GetAppCenterSecret(), typeof(Crashes));
                }
                else if (initAnalytics)
                {
                    AppCenter.Start(GetAppCenterSecret(), typeof(Analytics));
                }
                this.IsInitialized = true;
                this.IsAnanlyticsEnabled = initAnalytics;
                this.IsDiagnosticsEnabled = initDiagnotics;
            }
        }

		public void ShutDown()
		{
			this.IsInitialized = false;
            this.IsAnanlyticsEnabled = false;
			this.IsDiagnosticsEnabled = false;
			AppCenter.SetEnabledAsync(false);
		}

		public void Restart(bool initDiagnotics, bool initAnalytics)
		{
			this.ShutDown();
			// This only takes effect because ShutDown has just reset IsInitialized; otherwise
			// Initialize's guard would skip the start.
			this.Initialize(initDiagnotics, initAnalytics);
		}

		static string GetAppCenterSecret()
		{
			// This yields one secret string of the form "android=<Android secret>;ios=<iOS
			// secret>", built from configuration values.
			return "android=" +
				   SysaRen.Core.Configuration.Config.AppConfig.AppCenterAppSecretDroid +
				   ";ios=" + SysaRen.Core.Configuration.Config.AppConfig.AppCenterAppSecretiOS;
		}
    }
}
