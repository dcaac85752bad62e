using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Jobs 5 to 7: download or update data, sessions, candidates; and the joins of those lists.</summary>
    public class DataAndListsTests
    {
        #region jobs

        [Fact]
        public async Task UpdateData_FromTheMainMenu_BringsTheServersChanges()
        {
            // The server is disposed asynchronously when the test method returns, after the phone,
            // which was declared later, has been disposed.
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            // Waiting for a real date rather than N/A means the login's first download has
            // finished, so the update below is a second, separate load.
            phone.Shows(() => phone.Screen.Contains("Last update: ") && !phone.Screen.Contains("N/A"), "the date of the last update");

            server.Change(data =>
            {
                var wang = data.Candidate(101, 3);
                wang["nom"] = "Wong";
                // DeepClone is needed because a JsonNode can have only one parent: attaching
                // candidate 7's own photo node under candidate 3 would throw
                // InvalidOperationException.
                wang["photo_fichier"] = data.Candidate(101, 7)["photo_fichier"].DeepClone();
                // Renames the fourth nationality in the list; the test later expects the details
                // picker to show it as "Taïwanaise", not in capitals.
                data["nationalites"][3]["libelle"] = "TAÏWANAISE";
            });
            // Output lines counted before the tap let ExpectNew ignore the "data has been loaded"
            // toast already printed by the login download, so only a toast from this update
            // passes.
            var seen = phone.Output.Count;
            phone.TapOn("Update data");
            phone.ExpectNew(seen, "[toast] The data has been loaded.");

            phone.TapOn("CANDIDATES");
            phone.Expect("Mrs Mei Wong");
            // The row now carries a picture, because the photo copied from candidate 7 came down
            // with the update.
            Assert.Contains("image (picture)", phone.RowOf("Mei Wong"));
            phone.TapIn("Mei Wong", "image (picture)");
            phone.Expect("== Mei Wong · CandidateDetailsPage");
            phone.Expect("picker: Taïwanaise");
        }

        [Fact]
        public async Task Sessions_OfTheUser_SearchAndOpenOne()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            phone.TapOn("SESSIONS");
            phone.Expect("== SESSIONS · SessionsPage");
            // Shows compares the whole sequence, so this also checks the order: session 2612
            // before 2701.
            phone.Shows(phone.Sessions, "2612 TCF-EO", "2701 B1-EO");

            phone.TapOn("image search_icon.png");
            // Lowercase "delf" still matches the DELF B1 session, so the search ignores case.
            phone.TypeIn("entry \"Search\"", "delf");
            phone.Shows(phone.Sessions, "2701 B1-EO");
            // Leaving the search with the back arrow must bring back both sessions, not keep the
            // filtered list.
            phone.TapOn("image back_arrow_icon.png");
            phone.Shows(phone.Sessions, "2612 TCF-EO", "2701 B1-EO");

            // A row is tapped by its visible text, with the " | " separators of the rendered
            // screen.
            phone.TapOn("2612 | - TCF | - TCF-EO");
            phone.Expect("== 2612 - TCF - TCF-EO · CandidatesPage");
            phone.Expect("label: 4 candidates");
        }

        [Fact]
        public async Task Candidates_AllOfTheUser_SearchByFirstOrLastNameFirst()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            phone.TapOn("CANDIDATES");
            phone.Expect("== CANDIDATES · CandidatesPage");
            // Seven names in last-name order (Benali, Garcia, Haddad, Li, Rossi, Souza, Wang)
            // across all of the examinateur's sessions.
            var all = new[] { "Youssef Benali", "Lucia Garcia", "Karim Haddad", "Wei Li", "Giulia Rossi", "Pedro Souza", "Mei Wang" };
            phone.Shows(phone.Names, all);
            phone.Expect("label: 7 candidates");

            phone.TapOn("image search_icon.png");
            // "garcia lu" puts the last name first and "LUCIA G" uses capitals; both must find the
            // same single candidate.
            phone.TypeIn("entry \"Search\"", "garcia lu");
            phone.Shows(phone.Names, "Lucia Garcia");
            phone.TypeIn("entry \"Search\"", "LUCIA G");
            phone.Shows(phone.Names, "Lucia Garcia");
            phone.TapOn("image back_arrow_icon.png");
            phone.Shows(phone.Names, all);
        }

        #endregion

        #region rules of the lists

        [Fact]
        public async Task Sessions_SortByNameOrDate_AndHideTheCompleted()
        {
            // The completed DALF session starts last, so the date and the code orders differ.
            await using var server = await CentreServer.StartAsync(data => data.Session(103)["date_debut"] = "2027-02-01T09:00:00");
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.TapOn("SESSIONS");
            // Default order is by start date: 2612 first, because the moved DALF session 2611 now
            // starts on 1 February 2027.
            phone.Shows(phone.Sessions, "2612 TCF-CE", "2611 C1-CE");
            // The completed session is still listed by default, with its moved date.
            Assert.Contains("| 1 February 2027 | Completed", phone.Screen);

            phone.FromSettings("Sort by name");
            // Sorting by name puts the DALF C1 session ahead of TCF, the reverse of the date
            // order.
            phone.Shows(phone.Sessions, "2611 C1-CE", "2612 TCF-CE");
            phone.FromSettings("Show sessions not completed");
            // Only 2611 is completed, so it is the one hidden.
            phone.Shows(phone.Sessions, "2612 TCF-CE");
            phone.FromSettings("Show all sessions");
            phone.Shows(phone.Sessions, "2612 TCF-CE", "2611 C1-CE");
        }

        [Fact]
        public async Task CandidatesOfASession_SortByFirstName_AndShowOnlyTheNotEvaluated()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.TapOn("SESSIONS");
            phone.TapOn("2612 | - TCF | - TCF-CE");
            phone.Expect("== 2612 - TCF - TCF-CE · CandidatesPage");
            // Default order is by last name: Benali, Dupont, Garcia, Souza, Wang.
            phone.Shows(phone.Names, "Youssef Benali", "Marie Dupont", "Lucia Garcia", "Pedro Souza", "Mei Wang");

            phone.FromSettings("Sort by first name");
            // First-name order: Lucia, Marie, Mei, Pedro, Youssef.
            phone.Shows(phone.Names, "Lucia Garcia", "Marie Dupont", "Mei Wang", "Pedro Souza", "Youssef Benali");
            // Candidate 12's written test was already sent.
            phone.FromSettings("Show not evaluated");
            // Pedro Souza drops out. The expected list is back in last-name order, not the
            // first-name order chosen before.
            phone.Shows(phone.Names, "Youssef Benali", "Marie Dupont", "Lucia Garcia", "Mei Wang");
            // The count label follows the filter: 4 here, back to 5 once all candidates are shown.
            phone.Expect("label: 4 candidates");
            phone.FromSettings("Show all candidates");
            phone.Expect("label: 5 candidates");
        }

        [Fact]
        public async Task SyncState_SentAndQueuedTestsShowOnTheirRows_AndTheMenuCountsTheQueued()
        {
            // The server is not declared with "await using var" so that the block below can
            // dispose it mid-test while the phone keeps running without a connection.
            var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            await using (server)
            {
                phone.LogIn("surveillant", "surv2026");
                // Before anything is queued, the menu shows no pending-transfer entry at all.
                Assert.DoesNotContain("Pending transfers |", phone.Screen);
                phone.TapOn("SESSIONS");
                phone.TapOn("2612 | - TCF | - TCF-CE");
                phone.Expect("Marie Dupont");
                // Pedro Souza's test was already sent, so his row shows the done icon. Marie
                // Dupont's can still be edited.
                Assert.Contains("image done_icon_dark.png", phone.RowOf("Pedro Souza"));
                Assert.Contains("image edit_icon.png", phone.RowOf("Marie Dupont"));
            }

            // The server is gone: the signed test is kept to be sent later.
            phone.TapIn("Marie Dupont", "image edit_icon.png");
            phone.Expect("== SignaturePopup");
            phone.Sign();
            phone.TapOn("tap: OK");
            // Once the server is gone, the signed test stays on the phone with this status and an
            // upload icon instead of the done icon.
            phone.Expect("Marie Dupont | 14 February 2003 - 260021 | Waiting for connection");
            Assert.Contains("image upload_icon.png", phone.RowOf("Marie Dupont"));

            phone.Back();
            phone.Back();
            // Two Backs lead from the candidates list to the main menu, which counts the one
            // queued test.
            phone.Expect("Pending transfers | 1");
        }

        #endregion

        #region joins

        [Fact]
        public async Task Download_ACandidateWhoSitsTwoSessions_IsInBoth()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            // The download starts by itself after login; its toast confirms both sessions are
            // stored before any list is opened.
            phone.Expect("[toast] The data has been loaded.");
            phone.TapOn("SESSIONS");
            phone.TapOn("2612 | - TCF | - TCF-EO");
            phone.Expect("Lucia Garcia");
            phone.Back();
            phone.TapOn("2701 | - DELF B1 | - B1-EO");
            phone.Expect("== 2701 - DELF B1 - B1-EO · CandidatesPage");
            // Lucia Garcia, already seen in the TCF-EO session, must also be listed here.
            phone.Shows(phone.Names, "Lucia Garcia", "Karim Haddad", "Wei Li", "Giulia Rossi");
        }

        [Fact]
        public async Task CandidateDetails_UseTheCandidatesOwnSession()
        {
            // Candidate 7 sits only the DELF session, which takes no identity number; the TCF session, which
            // does, holds candidate 17.
            await using var server = await CentreServer.StartAsync(data =>
            {
                var candidats = data.Session(101)["candidats"].AsArray();
                // AsArray gives the JsonArray so that Remove takes the candidate's node itself.
                // First throws if session 101 has no candidate 7, failing the test before the
                // phone starts.
                candidats.Remove(candidats.First(c => (int)c["id_candidat"] == 7));
            });
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            phone.TapOn("CANDIDATES");
            phone.TapIn("Lucia Garcia", "image (picture)");
            phone.Expect("== Lucia Garcia · CandidateDetailsPage");
            phone.Expect("picker: Espagnole");
            // Lucia Garcia's details follow her own DELF session, which takes no identity number.
            Assert.DoesNotContain("Passport or ID card no.", phone.Screen);
            phone.Back();
            phone.TapIn("Youssef Benali", "image (picture)");
            phone.Expect("== Youssef Benali · CandidateDetailsPage");
            // Youssef Benali's TCF session does take an identity number, so the field is there.
            phone.Expect("Passport or ID card no.");
        }

        [Fact]
        public async Task Tablet_LeavingASearch_ShowsTheWholeListAgain()
        {
            await using var server = await CentreServer.StartAsync();
            // The tablet passes its menu page name to LogIn, since its pages carry a T suffix.
            using var tablet = Phone.Start(tablet: true);
            tablet.LogIn("polyvalent", "both2026", "MainMenuPageT");
            tablet.TapOn("SESSIONS");
            tablet.Expect("== SESSIONS · SessionsPageT");
            // Rows is counted rather than read through Sessions, because the tablet's row columns
            // differ from the phone's.
            tablet.Shows(() => tablet.Rows().Length == 5, "5 rows");
            tablet.TapOn("image search_icon.png");
            tablet.TypeIn("entry \"Search\"", "tcf");
            tablet.Shows(() => tablet.Rows().Length == 2, "2 rows");
            // On the tablet the search is left with Back, and the full list of five must come
            // back.
            tablet.Back();
            tablet.Shows(() => tablet.Rows().Length == 5, "5 rows");

            tablet.TapOn("2612 | TCF-CE");
            tablet.Expect("== 2612-TCF-TCF-CE : 5 candidates · CandidatesPageT");
            tablet.TapOn("image search_icon.png");
            tablet.TypeIn("entry \"Search\"", "mar");
            // "mar" matches one of the five candidates of 2612 TCF-CE.
            tablet.Shows(() => tablet.Rows().Length == 1, "1 row");
            tablet.Back();
            tablet.Shows(() => tablet.Rows().Length == 5, "5 rows");
        }

        [Fact]
        public async Task Tablet_SessionColumns_SortOneWayThenTheOther()
        {
            await using var server = await CentreServer.StartAsync();
            using var tablet = Phone.Start(tablet: true);
            tablet.LogIn("polyvalent", "both2026", "MainMenuPageT");
            tablet.TapOn("SESSIONS");
            tablet.TapOn("tap: Test");
            // The first tap on the Test header sorts the column ascending, shown by the upward
            // arrow.
            tablet.Shows(tablet.Tests, "B1-EE", "B1-EO", "C1-CE", "TCF-CE", "TCF-EO");
            Assert.Contains("image arrow_upward_icon.png | Test", tablet.Screen);
            // The header now starts with the arrow image, so it is tapped as "| Test". A second
            // tap reverses the order and the arrow points down.
            tablet.TapOn("| Test");
            tablet.Shows(tablet.Tests, "TCF-EO", "TCF-CE", "C1-CE", "B1-EO", "B1-EE");
            Assert.Contains("image arrow_downward_icon.png | Test", tablet.Screen);
        }

        #endregion
    }

    /// <summary>Reading the lists on the screen, and changing the server's data between two downloads.</summary>
    static class ListScreens
    {
        /// <summary>The list rows of the screen, without their number ("DALF C1 | 2611 | ...").</summary>
        public static string[] Rows(this Phone phone) =>
            phone.Screen.Split('\n').Select(l => Regex.Match(l, @"^\[\d+\] row: (.*)$")).Where(m => m.Success).Select(m => m.Groups[1].Value.TrimEnd('\r')).ToArray();

        /// <summary>The phone's session rows as "code test".</summary>
        public static string[] Sessions(this Phone phone) =>
            phone.Rows().Select(r => r.Split(" | ")).Select(p => p[1] + " " + p[3].TrimStart(' ', '-')).ToArray();

        /// <summary>The tablet's session rows as their test.</summary>
        public static string[] Tests(this Phone tablet) => tablet.Rows().Select(r => r.Split(" | ")[2]).ToArray();

        /// <summary>
        /// Lets the app run until <paramref name="holds"/> holds for the screen or 15 s pass: a list is reloaded
        /// from the database in the background, after the page has settled.
        /// </summary>
        public static void Shows(this Phone phone, Func<bool> holds, string what)
        {
            // The 15 s deadline is in UTC so a clock change during the wait cannot stretch or cut
            // it.
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!holds() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
                // After each 100 ms pause the phone is shown again before the condition is
                // rechecked, so the check sees the latest screen.
                phone.Show();
            }
            // The condition is evaluated once more, so a screen that settles right at the deadline
            // still passes; a failure prints the whole screen.
            Assert.True(holds(), $"never shown: {what}; screen:\n{phone.Screen}");
        }

        /// <summary>
        /// The sequence must match exactly, order included: ["a", "b"] fails against ["b", "a"].
        /// </summary>
        public static void Shows(this Phone phone, Func<string[]> read, params string[] expected) =>
            phone.Shows(() => read().SequenceEqual(expected), string.Join(", ", expected));

        /// <summary>The phone's candidate rows as "first last", in their order.</summary>
        public static string[] Names(this Phone phone) =>
            Regex.Matches(phone.Screen, @"tap: (?:Mr|Mrs) (.+?) \|").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>The lines of the list row that holds <paramref name="text"/> (the row line and the lines under it).</summary>
        public static string RowOf(this Phone phone, string text)
        {
            // The lookahead splits before every "[n] row:" line without consuming it, so each
            // piece runs from one row line to the next. The first piece, the text above the first
            // row, is skipped below.
            var rows = Regex.Split(phone.Screen, @"(?m)^(?=\[\d+\] row:)");
            // The first row containing the text wins, so a name that appears in two rows picks the
            // upper one.
            var row = rows.Skip(1).FirstOrDefault(r => r.Contains(text));
            Assert.True(row != null, $"no row with \"{text}\" on\n{phone.Screen}");
            return row;
        }

        /// <summary>Taps the element holding <paramref name="element"/> in the row holding <paramref name="row"/>.</summary>
        public static void TapIn(this Phone phone, string row, string element)
        {
            var line = phone.RowOf(row).Split('\n').FirstOrDefault(l => l.Contains(element));
            Assert.True(line != null, $"no \"{element}\" in the row of \"{row}\" on\n{phone.Screen}");
            // Taps by the element's bracketed number; a matched line without "[n]" makes int.Parse
            // throw.
            phone.Tap(int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value));
        }

        /// <summary>Opens the page's settings popup (the "more" icon) and taps one of its choices.</summary>
        public static void FromSettings(this Phone phone, string choice)
        {
            phone.TapOn("image more_icon.png");
            phone.Expect("Popup ==");
            phone.TapOn(choice);
            // The choice is not done until the popup has gone, so the next step sees the page
            // again and not the popup.
            phone.Shows(() => !phone.Screen.Contains("Popup =="), "the popup closed");
        }

        /// <summary>Waits for an output line holding <paramref name="text"/> after the first <paramref name="seen"/> lines.</summary>
        public static void ExpectNew(this Phone phone, int seen, string text, int timeoutMs = 15000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!phone.Output.Skip(seen).Any(l => l.Contains(text)) && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            // The screen is shown once more after the wait, for the asserts that follow.
            phone.Show();
            Assert.True(phone.Output.Skip(seen).Any(l => l.Contains(text)), $"\"{text}\" never came; output:\n{string.Join("\n", phone.Output.Skip(seen))}");
        }

        /// <summary>Changes the server's data file; the server reads it again on its next call.</summary>
        public static void Change(this CentreServer server, Action<JsonNode> change)
        {
            var data = JsonNode.Parse(File.ReadAllText(server.DataFile));
            change(data);
            // The file is rewritten as compact JSON from the parsed tree, so the server reads the
            // edited data on its next call.
            File.WriteAllText(server.DataFile, data.ToJsonString());
        }

        /// <summary>
        /// First throws InvalidOperationException when no session has this id, and the int cast
        /// throws if id_session is missing.
        /// </summary>
        public static JsonNode Session(this JsonNode data, int id) =>
            data["sessions"].AsArray().First(s => (int)s["id_session"] == id);

        /// <summary>
        /// Looks only inside the given session, so a candidate who sits two sessions is found in
        /// each by passing that session's id.
        /// </summary>
        public static JsonNode Candidate(this JsonNode data, int session, int id) =>
            data.Session(session)["candidats"].AsArray().First(c => (int)c["id_candidat"] == id);
    }
}
