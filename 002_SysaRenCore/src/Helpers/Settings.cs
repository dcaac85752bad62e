/*
 * Keeps the username, password and token in static fields, which live only as long as the process.
 * The localization, the last synchro date and the username at last synchro are persisted through
 * ICacheService in Device mode. Every access resolves ICacheService again from DependencyService,
 * so the service must be registered before these methods are called.
 */
using System;
using System.Threading.Tasks;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Forms;

namespace SysaRen.Core.Helpers
{
    public static class Settings
    {
        private const string SettingsKey = "settings_key";

        private static string _username;

        private static string _password;

        private static string _jeton;
        /// <summary>
        /// Resolved on each access rather than cached, so it returns whatever instance
        /// DependencyService currently provides.
        /// </summary>
        private static ICacheService AppSettings => DependencyService.Get<ICacheService>();

        
        private const bool BoolSettingsDefault = true;

        #region Constantes


        private const string _localizationKey = "localization";


        private const string _usernameKey = "username";

        private const string _jetonKey = "jeton";

        private const string _passwordKey = "password";




        private const string _lastsynchroKey = "lastsynchro";
        private const string _lastsynchroUserNameKey = "lastsynchroUserName";

        private const string _firsttimeKey = "firsttime";
        #endregion

        #region Setting Constants

        
        private static readonly string SettingsDefault = string.Empty;
        private static readonly DateTime SettingsDefaultDt = new DateTime();

        #endregion

        /// <summary>
        /// This property only reads and writes the static field, and nothing here persists it.
        /// </summary>
        public static string Username
        {
            get => _username;
            set => _username = value;
        }


        public static string Password
        {
            get => _password;
            set => _password = value;
        }

        public static string Jeton
        {
            get => _jeton;
            set => _jeton = value;
        }

        public static async Task<string> GetLocalizationAsync()
        {
            // Returns what SetLocalizationAsync stored under the same key.
            return await AppSettings.GetSafeAsync<string>(_localizationKey, CacheMode.Device);
        }

        public static async Task SetLocalizationAsync(string localization)
        {
            await AppSettings.AddOrUpdateAsync(_localizationKey, localization, CacheMode.Device);
        }

        public static async Task<DateTime> GetLastSynchroAsync()
        {
            // The date is read back from the same key that SetLastSynchroAsync writes.
            return await AppSettings.GetSafeAsync<DateTime>(_lastsynchroKey, CacheMode.Device);
        }

        public static async Task SetLastSynchroAsync(DateTime lastSynchro)
        {
            await AppSettings.AddOrUpdateAsync(_lastsynchroKey, lastSynchro, CacheMode.Device);
        }
        
        /// <summary>
        /// This uses its own key, so the username and the synchro date are stored and read
        /// independently.
        /// </summary>
        public static async Task<string> GetUsernameLastSynchroAsync()
        {
            return await AppSettings.GetSafeAsync<string>(_lastsynchroUserNameKey, CacheMode.Device);
        }

        public static async Task SetUsernameLastSynchroAsync(string lastSynchro)
        {
            await AppSettings.AddOrUpdateAsync(_lastsynchroUserNameKey, lastSynchro, CacheMode.Device);
        }

    }
}
