/*
 * Covers the first screen, online and offline log-in, and the language setting. Offline tests give
 * each device a fresh data folder and start a second device on that same folder after the server
 * is gone. The second device can then only use what the first one downloaded and stored.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Jobs 1 to 4: start, online and offline log-in, language.</summary>
    public class StartAndLoginTests
    {
        [Fact]
        public void Start_ShowsTheLoginPageOfThePhoneOrOfTheTablet()
        {
            // No server is started, so the first screen needs no network. The phone and the tablet
            // each show their own login page.
            using (var phone = Phone.Start())
                phone.Expect("== LoginPage ==");
            using (var tablet = Phone.Start(tablet: true))
                tablet.Expect("== LoginPageT ==");
        }

        [Fact]
        public async Task LogIn_Online_LeadsEachProfileToItsShell()
        {
            await using var server = await CentreServer.StartAsync();
            using (var phone = Phone.Start())
            {
                // The examiner lands on the default MainMenuPage, and its side menu offers Log
                // out.
                phone.LogIn("examinateur", "exam2026");
                phone.Menu();
                phone.Expect("Log out");
            }
            using (var phone = Phone.Start())
                phone.LogIn("responsable", "resp2026", "SyncPage");
        }

        [Fact]
        public async Task LogIn_WrongOrEmptyCredentials_ShowsAMessage()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "wrong", null);
            phone.Expect("Identifiant ou mot de passe incorrect.");
            // Empty fields keep the login page shown.
            phone.LogIn("", "", null);
            Assert.Contains("== LoginPage", phone.Screen);
        }

        [Theory]
        [InlineData("exam2026")]
        [InlineData("exâm2026")]
        public async Task LogIn_Offline_UsesTheUserOfTheLastDownload(string password)
        {
            // A new GUID under the temp folder, so no earlier run's data is found there.
            var folder = NewDataFolder();
            // The server's using block closes before the second device starts, so that device is
            // offline. The theory checks a password with a non-ASCII letter as well as a plain
            // one. Either is written into the first user's entry in the server's data.
            await using (var server = await CentreServer.StartAsync(data => data["utilisateurs"][0]["mot_de_passe"] = password))
            using (var phone = Phone.Start(dataFolder: folder))
                phone.LogIn("examinateur", password);

            using (var phone = Phone.Start(dataFolder: folder))
            {
                phone.LogIn("examinateur", "wrong", null);
                // A wrong password against the stored user gives this offline message.
                phone.Expect("The password is invalid.");
                phone.LogIn("examinateur", password);
                // The menu's download fails and the data of the last download stays.
                phone.Expect("[toast] An error occurred while loading the data.");
                phone.TapOn("SESSIONS");
                // The session list comes from the data stored by the first device's download.
                phone.Expect("2612 | - TCF | - TCF-EO");
            }
        }

        [Fact]
        public async Task LogIn_Offline_RefusesAUserWhoseDataWasNotTheLastDownloaded()
        {
            // Two users log in online, one after the other, on the same folder, so the
            // surveillant's data is the last download.
            var folder = NewDataFolder();
            await using (var server = await CentreServer.StartAsync())
            {
                using (var phone = Phone.Start(dataFolder: folder))
                    phone.LogIn("examinateur", "exam2026");
                using (var phone = Phone.Start(dataFolder: folder))
                    phone.LogIn("surveillant", "surv2026");
            }

            using (var phone = Phone.Start(dataFolder: folder))
            {
                // Offline, the examiner's correct password is still refused because the stored
                // data is the surveillant's. The message given is the no-connection one.
                phone.LogIn("examinateur", "exam2026", null);
                phone.Expect("No Internet connection.");
                Assert.Contains("== LoginPage", phone.Screen);
            }
        }

        [Fact]
        public async Task Language_French_IsKeptForTheNextStart()
        {
            var folder = NewDataFolder();
            await using var server = await CentreServer.StartAsync();
            using (var phone = Phone.Start(dataFolder: folder))
            {
                // Choosing French switches the login button to "Valider".
                phone.Expect("Version française");
                phone.TapOn("Version française");
                phone.Expect("button: Valider");
            }
            using (var phone = Phone.Start(dataFolder: folder))
            {
                // The second start on the same folder opens in French without choosing again, and
                // the French field names are used to log in.
                phone.Expect("button: Valider");
                phone.TypeIn("entry \"Identifiant\"", "examinateur");
                phone.TypeIn("entry \"Mot de passe\"", "exam2026");
                phone.TapOn("button: Valider");
                phone.Expect("Mettre à jour les données", 30000);
            }
        }

        [Fact]
        public async Task Language_Switch_TranslatesTheMessageShown()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            // Empty fields show the English message. Switching language changes the message
            // already on screen, both ways.
            phone.LogIn("", "", null);
            phone.Expect("Please enter your username and password.");
            phone.TapOn("Version française");
            phone.Expect("button: Valider");
            Assert.Contains("Veuillez saisir votre identifiant et votre mot de passe.", phone.Screen);
            phone.TapOn("English version");
            phone.Expect("button: Log in");
            Assert.Contains("Please enter your username and password.", phone.Screen);
        }

        /// <summary>
        /// Each call gives a distinct path, from a GUID under the temp folder.
        /// </summary>
        static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "SysaRen.Device", Guid.NewGuid().ToString("N"));
    }
}
