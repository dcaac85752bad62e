/*
 * End-to-end tests that drive the phone app through its `Phone` handle against a local
 * `CentreServer`, then check what the server received. Each test starts its own server and phone,
 * logs in with a role, and moves through pages by tapping text found on the screen dump. It waits
 * for page names or messages in the output. The server writes each sent evaluation into a folder
 * named after the candidate id and the test code, holding `retour.json` and any photo, signature
 * or recording. The extension methods at the end hold the shared navigation steps. They also hold
 * the polling that waits for that folder to fill before the JSON is read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Jobs 8 to 11: candidate details, candidate photo, evaluation, oral test page; and the rules they rest on.</summary>
    public class EvaluationTests
    {
        #region jobs

        /// <summary>
        /// Changes the last name and the civility picker, saves, reloads the centre data, then
        /// evaluates. The saved change must survive the reload and reach the server in the next
        /// result.
        /// </summary>
        [Fact]
        public async Task CandidateDetails_EditedCivilStatus_IsSavedAndSentWithTheNextResult()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenDetails("Marie Dupont");
            // The trailing space ends the match at the end of the word, so a longer label that
            // begins with the same letters does not satisfy it.
            phone.Expect("picker: France ");
            Assert.Contains("picker: Français ", phone.Screen);
            phone.TypeIn("entry: Dupont", "Dupond");
            // `Find` gives the element number of the first screen line holding the text. `Pick`
            // sets that element, here from Mme to M., which the list then shows as "Mr".
            phone.Pick(phone.Find("picker: Mme"), "M.");
            phone.TapOn("image done_icon.png");
            phone.Expect("Do you want to save your changes?");
            phone.Answer("Yes");
            phone.Expect("Mr Marie Dupond");

            // The change waits in the queue: a new download of the centre's data does not undo it.
            phone.Back();
            phone.UpdateData();
            phone.TapOn("CANDIDATES");
            phone.TapOn("Mr Marie Dupond");
            phone.Expect("CandidateDetailsPage");
            phone.TapOn("button: TESTS");
            phone.TapOn("image edit_icon.png");
            phone.SignAndValidate();

            // Folder 21_TCF-CE is Marie Dupont's result for the TCF-CE test. The changed civility
            // is expected there as id_sexe 2, along with the flag marking the civil status as
            // updated.
            var retour = server.Retour("21_TCF-CE");
            Assert.Equal("Dupond", (string)retour["candidat"]["nom"]);
            Assert.Equal(2, (int)retour["candidat"]["id_sexe"]);
            Assert.True((bool)retour["candidat"]["etat_civil_mis_a_jour"]);
        }

        [Fact]
        public async Task CandidatePhoto_TakenFromDetailsInPortrait_IsCroppedSavedAndSent()
        {
            // The callback edits the centre data before the server starts. It gives candidate 3
            // (Mei Wang, folder 3_TCF-CE) an ID number, so the evaluation below does not stop to
            // ask for one.
            await using var server = await CentreServer.StartAsync(data => Candidate(data, 3)["numero_identite"] = "CN7788");
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenDetails("Mei Wang");
            // In landscape the photo is refused with a toast. The second tap, in portrait, takes
            // the photo from the details page.
            phone.Landscape(true);
            phone.TapOn("button: TAKE A PICTURE");
            phone.Expect("[toast] Hold the device in portrait mode to take the photo.");
            phone.Landscape(false);
            phone.TapOn("button: TAKE A PICTURE");
            phone.TapOn("button: TESTS");
            phone.TapOn("image edit_icon.png");
            phone.SignAndValidate();

            // The evaluation found the photo already taken: it did not take one itself.
            Assert.DoesNotContain(phone.Output, l => l.Contains("A photo of the candidate is required"));
            Assert.Contains("photo.jpg", server.Files("3_TCF-CE"));
            AssertPortraitCrop(Path.Combine(server.Received, "3_TCF-CE", "photo.jpg"));
        }

        /// <summary>
        /// Mei Wang has no ID number in the default data. Her row first takes the required photo,
        /// then sends the supervisor to the form to enter the number, and only a second tap reaches
        /// the signature.
        /// </summary>
        [Fact]
        public async Task Evaluation_TakesThePhotoAsksTheMissingNumberThenSignsAndSends()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenSession("- TCF-CE");
            phone.TapOn("Mrs Mei Wang");
            phone.Expect("[toast] A photo of the candidate is required for this test.");
            phone.Expect("You must enter the candidate's passport or ID card number first.");
            phone.Expect("InfosCandidatePage");
            // The entry is the element numbered right after its label, hence the +1.
            phone.Type(phone.Find("Passport or ID card no.") + 1, "CN7788");
            phone.TapOn("image done_icon.png");
            phone.Answer("Yes");
            phone.Expect("CandidatesPage");

            phone.TapOn("Mrs Mei Wang");
            // The signature popup shows the candidate's birth place and date, confirming it is the
            // popup of the candidate just saved.
            phone.Expect("Born in Chine on 1995, January 5");
            phone.SignAndValidate();

            // Exactly these three files, sorted by name, so a duplicate photo or an extra file
            // would fail the test.
            Assert.Equal(new[] { "photo.jpg", "retour.json", "signature.png" }, server.Files("3_TCF-CE"));
            // The form left before the signature does not react to its sending.
            Thread.Sleep(500);
            Assert.DoesNotContain(phone.Output, l => l.Contains("the sheet is read-only"));
            Assert.Equal("CN7788", (string)server.Retour("3_TCF-CE")["candidat"]["numero_identite"]);
            AssertPortraitCrop(Path.Combine(server.Received, "3_TCF-CE", "photo.jpg"));
        }

        [Fact]
        public async Task OralTest_SubjectTrialBatteryRecordingLevels_AreSent()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            // The examiner role opens the oral session. After the signature the oral test page
            // opens instead of returning to the list.
            phone.LogIn("examinateur", "exam2026");
            phone.OpenSession("- TCF-EO");
            phone.TapOn("Mrs Lucia Garcia");
            phone.SignAndValidate();
            phone.Expect("EpreuveDetailsPage");
            Assert.Contains("SIGNATURE SHEET", phone.Screen);

            phone.TapOn("button: SHOW SUBJECTS");
            phone.Expect("[open] ");
            // The app logs "[open] " with the path of each file it opens. The last such line must
            // be the subject PDF.
            Assert.EndsWith("Sujet TCF expression orale.pdf", phone.Output.Last(l => l.StartsWith("[open] ")));

            phone.TapOn("button: Start");
            phone.Record(2);
            phone.TapOn("button: END THE TEST RECORDING");
            phone.Expect("ORAL EXPRESSION");

            // At 10% the recording is refused, but the same 10% while charging is allowed. The
            // gate therefore looks at the charging state too.
            phone.Battery(10);
            phone.TapOn("button: Start");
            phone.Expect("The battery is too low to record.");
            phone.Answer("OK");
            phone.Battery(10, charging: true);
            phone.TapOn("button: Start");
            phone.Record(2);

            // Subjects 3 and 1 are ticked for tasks 2 and 3, and levels B1, B2 and C1 are picked
            // for tasks 1 to 3. The assertion below expects them sent as level ids 3, 4 and 5 and
            // subject numbers 3 and 1.
            phone.Grade(subjectT2: 3, subjectT3: 1, "B1", "B2", "C1");
            phone.TapOn("button: END THE TEST");
            phone.Answer("Yes");
            phone.Expect("CandidatesPage");

            var retour = server.Retour("7_TCF-EO");
            Assert.Contains("oral.m4a", server.Files("7_TCF-EO"));
            Assert.Contains("signature.png", server.Files("7_TCF-EO"));
            // Each key gets the "passation_eo_" prefix. The `int?` cast turns a missing key into
            // null, so an absent field fails the equality check instead of throwing.
            var sent = new[] { "id_niveau_tache1", "id_niveau_tache2", "id_niveau_tache3", "numero_sujet_tache2", "numero_sujet_tache3" }
                .Select(k => (int?)retour["candidat"]["passation_eo_" + k]);
            Assert.Equal(new int?[] { 3, 4, 5, 3, 1 }, sent);
        }

        /// <summary>
        /// The B1-EO test requires an e-mail address. Rossi's row opens the form first, and once
        /// the address is saved the signature popup shows it and signing opens the oral page.
        /// </summary>
        [Fact]
        public async Task Evaluation_MailTypedInTheMissingMailForm_IsSavedThenSignedAndTheOralTestOpens()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            phone.OpenSession("- B1-EO");
            phone.TapOn("Mrs Giulia Rossi");
            phone.Expect("[toast] You must enter the candidate's e-mail address first.");
            phone.Expect("InfosCandidatePage");
            phone.Type(phone.Find("label: Email") + 1, "giulia.rossi@example.org");
            phone.TapOn("image done_icon.png");
            phone.Answer("Yes");
            phone.Expect("CandidatesPage");

            phone.TapOn("Mrs Giulia Rossi");
            phone.Expect("SignaturePopup");
            Assert.Contains("label: giulia.rossi@example.org", phone.Screen);
            phone.SignAndValidate();
            phone.Expect("Giulia Rossi · EpreuveDetailsPage");
        }

        #endregion

        #region rules

        [Fact]
        public async Task CandidateDetails_Save_RefusesEmptyNamesWrongMailAndMissingNumber_AndNoRestoresTheSheet()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenDetails("Marie Dupont");

            // Appending a newline to the screen makes the check need a line that ends right after
            // the text, so a line ending "Marie2" alone would not satisfy it.
            phone.TypeIn("entry: Marie", "Marie2");
            Assert.Contains("entry: Marie\n", phone.Screen + "\n");
            // Each case pairs a field, an invalid value, and the alert its save must raise.
            foreach (var (field, text, message) in new[]
            {
                ("entry: Marie", "", "The first name and the last name cannot be empty."),
                ("entry: marie.dupont@example.org", "marie.dupont@", "Please enter a valid e-mail address."),
                ("entry: FR5544332", "", "The passport or ID card number cannot be empty."),
            })
            {
                var n = phone.Find(field);
                phone.Type(n, text);
                // Yes to saving raises the alert, and OK keeps the details page open. Leaving with
                // No then discards the change, so reopening must show the field's original text.
                phone.TapOn("image done_icon.png");
                phone.Answer("Yes");
                phone.Expect(message);
                phone.Answer("OK");
                Assert.Contains("CandidateDetailsPage", phone.Screen);
                phone.TapOn("image done_icon.png");
                phone.Answer("No");
                phone.Expect("CandidatesPage");
                Assert.Contains("Mrs Marie Dupont", phone.Screen);
                phone.OpenDetails("Marie Dupont", fromList: true);
                Assert.Contains(field + "\n", phone.Screen + "\n");
            }
            // No folder was created, so none of the refused or discarded sheets was sent.
            Assert.False(Directory.Exists(server.Received));

            // A test started from a sheet that cannot be saved: once the sheet is put right, the test starts.
            phone.TypeIn("entry: Marie", "");
            phone.TapOn("button: TESTS");
            phone.TapOn("image edit_icon.png");
            phone.Answer("Yes");
            phone.Answer("OK");
            Assert.Contains("!! alert: Warning / The first name and the last name cannot be empty.", phone.Screen);
            phone.Answer("OK");
            phone.TapOn("button: Information");
            phone.Type(phone.Find("label: FIRST NAME") + 1, "Marie");
            phone.TapOn("button: TESTS");
            phone.TapOn("image edit_icon.png");
            phone.Expect("SignaturePopup");
        }

        /// <summary>
        /// A candidate with neither mail nor number saves without complaint, since the list row
        /// shows the new first name. Mei Wang's sheet is refused because her number is empty.
        /// </summary>
        [Fact]
        public async Task CandidateDetails_Save_OfACandidateWithoutMailOrNumber_SavesOrAsksForTheNumber()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("polyvalent", "both2026");
            phone.OpenDetails("Wei Li");
            phone.TypeIn("entry: Wei", "Weiming");
            phone.TapOn("image done_icon.png");
            phone.Answer("Yes");
            phone.Expect("Mr Weiming Li |");

            phone.OpenDetails("Mei Wang", fromList: true);
            phone.TypeIn("entry: Wang", "Wong");
            phone.TapOn("image done_icon.png");
            phone.Answer("Yes");
            phone.Expect("The passport or ID card number cannot be empty.");
        }

        [Fact]
        public async Task CandidateDetails_OfACandidateWhoseTestsAreAllSent_IsReadOnlyWithoutCamera()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenDetails("Ana Alves");
            phone.Expect("[toast] All the tests of this candidate are evaluated: the sheet is read-only.");
            Assert.DoesNotContain("TAKE A PICTURE", phone.Screen);
            // `Do` sends a raw command and returns the app's reply. Typing into the last-name
            // entry must answer that the sheet is read-only.
            Assert.Contains("read-only", phone.Do($"type {phone.Find("entry: Alves")} Silva"));
            // With k = 0, `Line` returns the picker's own line, which must be marked disabled.
            Assert.Contains("disabled", phone.Line("picker: Mme", 0));
        }

        [Fact]
        public async Task Evaluation_MissingMailSentTestOptionalPhotoAndSignaturePopup_FollowTheirRules()
        {
            // Removes candidate 21's photo and marks it as not saved. Every candidate's first test
            // in the first session then stops requiring a photo.
            await using var server = await CentreServer.StartAsync(data =>
            {
                Candidate(data, 21).AsObject().Remove("photo_fichier");
                Candidate(data, 21)["photo_deja_sauvegarde"] = false;
                foreach (var c in data["sessions"][0]["candidats"].AsArray())
                    c["epreuves"][0]["photo_obligatoire"] = false;
            });
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenSession("- TCF-CE");

            // A mandatory mail that is missing: the form opens, not the popup.
            phone.TapOn("Mr Youssef Benali");
            phone.Expect("[toast] You must enter the candidate's e-mail address first.");
            phone.Expect("InfosCandidatePage");
            // Done with nothing changed returns to the list without asking to save.
            phone.TapOn("image done_icon.png");
            phone.Expect("CandidatesPage");

            // A test already sent: no edit icon, and a tap opens nothing.
            var souza = phone.Screen.Split('\n').SkipWhile(l => !l.Contains("row: P | S")).Take(4).ToArray();
            Assert.Contains("done_icon_dark.png", souza[0]);
            Assert.DoesNotContain(souza.Skip(1), l => l.Contains("edit_icon"));
            phone.TapOn("Mr Pedro Souza");
            Assert.Contains("CandidatesPage", phone.Screen);
            // The sort popup still closes once a sort is chosen.
            phone.TapOn("more_icon.png");
            phone.TapOn("Sort by first name");
            // The page title line returning shows that choosing a sort closed the popup.
            phone.Expect("== 2612 - TCF - TCF-CE · CandidatesPage");

            // A photo the test does not require is asked for; Cancel stops, No goes on to the signature.
            phone.TapOn("Mrs Marie Dupont");
            // Without a required photo the app asks instead. Cancel leaves the list open, while No
            // skips the photo and opens the signature popup.
            phone.Expect("Do you want to take the candidate's photo?");
            phone.Answer("Cancel");
            Assert.Contains("CandidatesPage", phone.Screen);
            phone.TapOn("Mrs Marie Dupont");
            phone.Expect("Do you want to take the candidate's photo?");
            phone.Answer("No");
            phone.Expect("SignaturePopup");

            // The signature popup: OK on a blank pad saves nothing; CANCEL closes it unsigned.
            phone.TapOn("tap: OK");
            Assert.Contains("SignaturePopup", phone.Screen);
            phone.Sign();
            phone.TapOn("tap: CANCEL");
            phone.Expect("CandidatesPage");
            Thread.Sleep(500);
            Assert.False(Directory.Exists(server.Received));
            // The element right after Marie Dupont's row is still her edit icon, so the test stays
            // open for evaluation.
            Assert.Contains("edit_icon.png", phone.Line("Mrs Marie Dupont", 1));
        }

        [Fact]
        public async Task Evaluation_RefusedInLandscape_LetsTheListShowTheNextSending()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.OpenSession("- TCF-CE");
            // With the network off, the signed result waits in the queue and the row shows the
            // upload icon. The list must still switch to the done icon once the network returns,
            // even though an evaluation was refused in landscape meanwhile.
            phone.Net(false);
            phone.TapOn("Mrs Marie Dupont");
            phone.SignAndValidate();
            phone.Expect("image upload_icon.png");
            phone.Landscape(true);
            phone.TapOn("Mrs Mei Wang");
            phone.Expect("[toast] Hold the device in portrait mode to take the photo.");
            phone.Landscape(false);
            phone.Net(true);
            phone.Expect("row: M | D | image done_icon_dark.png");
        }

        [Fact]
        public async Task OralTest_RecordingAndGrading_FollowTheirOrder()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            phone.OpenSession("- TCF-EO");
            phone.TapOn("Mrs Lucia Garcia");
            phone.SignAndValidate();
            phone.Expect("EpreuveDetailsPage");
            phone.TapOn("button: SHOW SUBJECTS");

            phone.TapOn("button: Start");
            phone.Record(1);
            phone.TapOn("button: END THE TEST RECORDING");
            phone.Expect("ORAL EXPRESSION");

            // A level needs a stopped recording.
            phone.TapOn("button: +");
            phone.TapOn("button: +");
            phone.Pick(phone.Find("Task 1 level") + 1, "B1");
            phone.Expect("[toast] The recording must be made and stopped before a level is chosen.");
            // The refused pick leaves task 1's level at "(none)".
            Assert.Contains("picker: (none)", phone.Line("Task 1 level", 1));

            // The battery gate refuses at 15% exactly, and lets 16% record.
            phone.Battery(15);
            phone.TapOn("button: Start");
            phone.Expect("The battery is too low to record.");
            phone.Answer("OK");
            phone.Battery(16);
            phone.TapOn("button: Start");
            Assert.Contains("button: Stop", phone.Screen);

            // While recording, no subject; stopping asks, and No keeps recording.
            phone.Check(phone.CheckBox("Task 2", 1));
            phone.Expect("[toast] The recording must be finished before a subject is chosen.");
            Assert.Contains("[ ]", phone.Line("label: Task 2", 1));
            phone.TapOn("button: Stop");
            // No to stopping keeps the recording running, and `Record(0)` then stops and keeps it
            // at once.
            phone.Answer("No");
            Assert.Contains("button: Stop", phone.Screen);
            phone.Record(0);

            // A task 2 or 3 level needs its subject first; the end needs every level and subject.
            phone.Pick(phone.Find("Task 2 level") + 1, "B2");
            phone.Expect("[toast] You must select the subject first.");
            // All is filled except task 3's level, so END stays disabled until that level is
            // picked.
            phone.Grade(subjectT2: 2, subjectT3: 5, "A2", "B2", null);
            Assert.Contains("END THE TEST (disabled)", phone.Screen);
            phone.Pick(phone.Find("Task 3 level") + 1, "C2");
            Assert.DoesNotContain("END THE TEST (disabled)", phone.Screen);

            // Recording again asks before deleting the kept recording and its task 1 level.
            phone.TapOn("button: Start");
            phone.Expect("The existing recording will be deleted. Do you want to continue?");
            phone.Answer("Yes");
            Assert.Contains("picker: (none)", phone.Line("Task 1 level", 1));
            Assert.Contains("END THE TEST (disabled)", phone.Screen);

            // The side menu asks too, and after a No the same entry asks again.
            for (var time = 0; time < 2; time++)
            {
                phone.Menu();
                phone.TapOn("SESSIONS");
                Assert.Contains("!! alert: Are you sure you want to leave the oral test?", phone.Screen);
                phone.Answer("No");
            }
            Assert.Contains("EpreuveDetailsPage", phone.Screen);

            // Leaving asks; the next candidate's oral page starts afresh (the subject shown above does not keep this one's state).
            phone.Back();
            phone.Answer("Yes");
            phone.Expect("CandidatesPage");
            // Pedro Souza's oral page must start with a fresh recording and fresh levels. Nothing
            // is sent, because Lucia Garcia's test was never ended.
            phone.TapOn("Mr Pedro Souza");
            phone.SignAndValidate();
            phone.Expect("Pedro Souza · EpreuveDetailsPage");
            Assert.Contains("label: ORAL TEST", phone.Screen);
            Assert.False(Directory.Exists(server.Received));
        }

        #endregion

        /// <summary>
        /// Searches the candidates of every session. `First` throws if no candidate has the id.
        /// </summary>
        static JsonNode Candidate(JsonNode data, int id) =>
            data["sessions"].AsArray().SelectMany(s => s["candidats"].AsArray()).First(c => (int)c["id_candidat"] == id);

        /// <summary>
        /// `Image.Identify` reads the size without decoding the pixels. The width scaled by 319/248
        /// must be within one pixel of the height. For example, a width of 248 needs a height of
        /// 318 to 320, and a width of 496 needs 637 to 639.
        /// </summary>
        static void AssertPortraitCrop(string jpeg)
        {
            var info = SixLabors.ImageSharp.Image.Identify(jpeg);
            Assert.InRange(info.Width * 319.0 / 248 - info.Height, -1, 1);
        }
    }

    /// <summary>
    /// Steps shared by the tests above. Each one taps, then waits for the page or message that
    /// shows the step finished.
    /// </summary>
    static class EvaluationPhoneExtensions
    {
        /// <summary>From the main menu: the session list, then the candidates of the session whose row holds the text.</summary>
        public static void OpenSession(this Phone phone, string test)
        {
            phone.TapOn("SESSIONS");
            phone.Expect("SessionsPage");
            phone.TapOn(test);
            phone.Expect("CandidatesPage");
        }

        /// <summary>From the main menu (or the list of all candidates): the candidate's details page.</summary>
        public static void OpenDetails(this Phone phone, string name, bool fromList = false)
        {
            if (!fromList)
            {
                phone.TapOn("CANDIDATES");
                phone.Expect("CandidatesPage");
            }
            // Framing the name with a leading space and " |" matches it as a whole row text. For
            // example, " Wei Li |" cannot match the row of "Weiming Li".
            phone.TapOn(" " + name + " |");
            phone.Expect("CandidateDetailsPage");
        }

        /// <summary>Signs in the open signature popup and validates.</summary>
        public static void SignAndValidate(this Phone phone)
        {
            phone.Expect("SignaturePopup");
            phone.Sign();
            phone.TapOn("tap: OK");
        }

        /// <summary>Records for some seconds with the Stop button showing, then stops and keeps the recording.</summary>
        public static void Record(this Phone phone, int seconds)
        {
            // The caller must already have started the recording. With 0 seconds it stops right
            // away.
            Assert.Contains("button: Stop", phone.Screen);
            Thread.Sleep(seconds * 1000);
            phone.TapOn("button: Stop");
            phone.Expect("Do you want to stop and keep this recording?");
            phone.Answer("Yes");
            Assert.Contains("button: Listen", phone.Screen);
        }

        /// <summary>Ticks the subjects of tasks 2 and 3 and picks the three levels (null leaves one unpicked).</summary>
        public static void Grade(this Phone phone, int subjectT2, int subjectT3, string level1, string level2, string level3)
        {
            // `Find` returns a negative number when nothing holds the text. The + button is then
            // tapped to show the missing section, so the method works whether the sections are
            // shown or not.
            if (phone.Find("label: Subject 1") < 0) phone.TapOn("button: +");
            phone.Check(phone.CheckBox("Task 2", subjectT2));
            phone.Check(phone.CheckBox("Task 3", subjectT3));
            if (phone.Find("Task 1 level") < 0) phone.TapOn("button: +");
            foreach (var (task, level) in new[] { ("Task 1 level", level1), ("Task 2 level", level2), ("Task 3 level", level3) })
                if (level != null)
                    phone.Pick(phone.Find(task) + 1, level);
        }

        /// <summary>The number of the k-th subject check box of the task.</summary>
        public static int CheckBox(this Phone phone, string task, int k) => phone.Find("label: " + task) + k;

        /// <summary>The screen line of the element k places after the first one holding the text.</summary>
        public static string Line(this Phone phone, string text, int k) =>
            phone.Screen.Split('\n').First(l => l.TrimStart().StartsWith($"[{phone.Find(text) + k}]"));

        /// <summary>From the main menu: downloads the centre's data again and waits until it is loaded.</summary>
        public static void UpdateData(this Phone phone)
        {
            const string loaded = "[toast] The data has been loaded.";
            // The same toast may already be in the log from an earlier load, so the method counts
            // it and waits for the count to grow. It polls up to 300 times at 100 ms, about 30
            // seconds.
            var before = phone.Output.Count(l => l == loaded);
            phone.TapOn("Update data");
            for (var i = 0; i < 300 && phone.Output.Count(l => l == loaded) == before; i++)
                Thread.Sleep(100);
            phone.Expect("MainMenuPage");
            Assert.True(phone.Output.Count(l => l == loaded) > before, "the data was not loaded again");
        }

        /// <summary>
        /// Sets the IsLandscape value of the app's device state stub through `Invoke`, which the
        /// photo check reads.
        /// </summary>
        public static void Landscape(this Phone phone, bool on) => phone.Invoke("SysaRen.Stubs.Android.DeviceState", "IsLandscape", on);

        public static string[] Files(this CentreServer server, string folder)
        {
            var path = Path.Combine(server.Received, folder);
            // Waits up to about 10 seconds, 100 polls of 100 ms, for `retour.json`. The listing
            // runs even if the wait ran out, and `GetFiles` throws if the folder was never
            // created.
            for (var i = 0; i < 100 && !File.Exists(Path.Combine(path, "retour.json")); i++)
                Thread.Sleep(100);
            return Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(f => f).ToArray();
        }

        public static JsonNode Retour(this CentreServer server, string folder)
        {
            // Called only for its wait, so the JSON is read once it has been received.
            server.Files(folder);
            return JsonNode.Parse(File.ReadAllText(Path.Combine(server.Received, folder, "retour.json")));
        }
    }
}
