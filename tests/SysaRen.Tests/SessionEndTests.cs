/*
 * Each test starts its own server and device and logs in, then exercises log-out, the hardware
 * Back button, the inactivity log-out or the minimum-version gate. Results are read from screen
 * text, alerts, the device's output lines and IsClosed. The inactivity tests do not wait out the
 * real limit. They move App.LastActiveTime into the past through Phone.Invoke and let the app's
 * own check react.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Jobs 15 to 17: log-out, the back button, the minimum-version gate.</summary>
    public class SessionEndTests
    {
        [Fact]
        public async Task LogOut_FromTheMenu_LeadsToTheLoginPage_AndTheUserLogsInAgain()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.Menu();
            phone.TapOn("Log out");
            phone.Expect("== LoginPage");
            // After log-out the username stays filled in. The password line ends right after its
            // colon, so the password is empty.
            Assert.Contains("entry \"Username\": surveillant", phone.Screen);
            Assert.Contains("entry \"Password\":\n", phone.Screen);
            phone.LogIn("surveillant", "surv2026");
        }

        [Fact]
        public async Task LogOut_StopsTheInactivityCheck()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.Menu();
            phone.TapOn("Log out");
            phone.Expect("== LoginPage");
            // Two hours back is far past the one-hour limit that the touches test works against,
            // so a running check would log out at once.
            phone.Invoke("SysaRen.App", "LastActiveTime", DateTime.Now.AddHours(-2));
            // The 2.5 s pause gives any inactivity check still running time to fire on the
            // back-dated time.
            System.Threading.Thread.Sleep(2500);
            phone.Show();
            dynamic application = phone.Invoke("Xamarin.Forms.Application", "Current");
            // Exactly one modal page remains, so nothing was pushed over the login page after the
            // log-out.
            Assert.Equal(1, (int)application.MainPage.Navigation.ModalStack.Count);
        }

        [Fact]
        public async Task Inactivity_LogsOutAfterTheInactivityTime()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.Invoke("SysaRen.App", "LastActiveTime", DateTime.Now.AddHours(-2));
            // The 5 s timeout is enough because the back-dated time is already past the limit.
            phone.Expect("== LoginPage", 5000);
        }

        [Fact]
        public async Task Touches_KeepTheUserLoggedIn_PastTheInactivityTime()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            // Two seconds before the hour without a touch; the touches of the next four seconds count as activity.
            phone.Invoke("SysaRen.App", "LastActiveTime", DateTime.Now.AddHours(-1).AddSeconds(2));
            // Opens the menu about every 300 ms, roughly 13 times, until 4 s have passed.
            for (var until = DateTime.Now.AddSeconds(4); DateTime.Now < until; Thread.Sleep(300))
                phone.Menu();
            Assert.DoesNotContain("LoginPage", phone.Screen);
            // Watches for another 1.5 s in case a log-out lands late.
            Assert.False(phone.WaitFor("LoginPage", 1500));
        }

        [Fact]
        public async Task Back_OnTheMainMenu_AsksBeforeClosingTheApp()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.Back();
            phone.Expect("!! alert: Do you want to close the application? [Yes] [No]");
            // Answering No keeps the main menu open and the app running.
            phone.Answer("No");
            Assert.Contains("== MainMenuPage", phone.Screen);
            Assert.False(phone.IsClosed);

            phone.Back();
            // The second Back asks again, and Yes closes the app. The closing is also written to
            // the output as a "[closed]" line.
            phone.Answer("Yes");
            Assert.True(phone.IsClosed);
            Assert.Contains(phone.Output, l => l.StartsWith("[closed]"));
        }

        [Fact]
        public async Task Back_GoesPageByPage()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");

            phone.TapOn("SESSIONS");
            phone.TapOn("row: TCF");
            // Page titles read "<title> · <page name>", here with the session and test in the
            // title.
            phone.Expect("2612 - TCF - TCF-CE · CandidatesPage");
            phone.Back();
            phone.Expect("== SESSIONS · SessionsPage");
            phone.Back();
            phone.Expect("== MainMenuPage");

            phone.TapOn("CANDIDATES");
            phone.Expect("Marie Dupont");
            phone.TapOn("more_icon.png");
            phone.Expect("Sort by first name");
            // Back closes the sort popup and stays on the candidate list.
            phone.Back();
            phone.Expect("== CANDIDATES · CandidatesPage");
            phone.TapOn("Marie Dupont");
            // The title comes once the page listens for back.
            phone.Expect("== Marie Dupont · CandidateDetailsPage");
            phone.Back();
            phone.Expect("== CANDIDATES · CandidatesPage");
            // Back after opening the search closes only the search. The list and its search icon
            // stay.
            phone.TapOn("search_icon.png");
            phone.Back();
            Assert.Contains("search_icon.png", phone.Screen);
            Assert.Contains("== CANDIDATES · CandidatesPage", phone.Screen);
            phone.Back();
            phone.Expect("== MainMenuPage");
            // Back from a list reaches the main menu without asking to close.
            Assert.DoesNotContain("!! alert", phone.Screen);
        }

        [Fact]
        public async Task Back_OnTheCentreManagerShell_ClosesItsMenuFirst_ThenAsksBeforeClosing()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            // The centre manager lands on SyncPage rather than the main menu.
            phone.LogIn("responsable", "resp2026", "SyncPage");
            phone.Menu();
            phone.Expect("MasterRCPage");
            // With the side menu open, Back only closes the menu, and no alert is shown.
            phone.Back();
            phone.Expect("== SyncPage");
            Assert.DoesNotContain("!! alert", phone.Screen);
            phone.Back();
            phone.Expect("!! alert: Do you want to close the application? [Yes] [No]");
            phone.Answer("Yes");
            Assert.True(phone.IsClosed);
        }

        [Theory]
        [InlineData("2.0")]
        [InlineData("1.0.1")]
        public async Task MinimumVersion_AboveTheApp_AlertsRedirectsToTheStoreAndCloses(string minimum)
        {
            // Both values are written into the server's copy of the data. One differs from the
            // app's version in the major part, the other only in the last part.
            await using var server = await CentreServer.StartAsync(data => data["version_application_min"] = minimum);
            using var phone = Phone.Start();
            // Passing null for the expected page, because the version alert replaces the landing
            // page.
            phone.LogIn("surveillant", "surv2026", null);
            phone.Expect("!! alert: Information / A new version of the application must be downloaded to continue. [OK]", 30000);
            phone.Answer("OK");
            // Answering OK writes a "[uri]" line with the store link to the output and closes the
            // app.
            Assert.Contains(phone.Output, l => l.StartsWith("[uri] https://play.google.com/store/apps/details?id="));
            Assert.True(phone.IsClosed);
        }
    }
}
