/*
 * Tests the documents list, the sync page and the sending of signed written tests to the server.
 * Many tests first call SignOffline: one device signs with the network off and is closed, and a
 * second device reopens its data folder with the sends still pending. Results are checked on
 * screen and as files in the server's received folder, in subfolders named "<candidate
 * id>_<test>", for example "7_TCF-CE" for Lucia Garcia. SyncPhone drives the signing flow and can
 * read the screen while a command is still running. SilentServer holds requests without answering,
 * so a send stays in flight while a test taps Cancel or logs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Jobs 12 to 14: documents, the sync page, the automatic resend and the purge of sent transfers.</summary>
    public class SyncTests
    {
        [Fact]
        public async Task Documents_OfTheProfile_AreListedAndOpen()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.TapOn("Documents");
            // The surveillant sees its own profile's documents and not the examiner's.
            phone.Expect("Consignes de salle");
            Assert.Contains("Manuel surveillant", phone.Screen);
            Assert.DoesNotContain("Manuel examinateur", phone.Screen);
            Assert.DoesNotContain("Procedure incident", phone.Screen);

            phone.TapOn("Manuel surveillant");
            // The device writes "[open] <path>" for an opened file. Substring(7) drops that
            // 7-character prefix and keeps the path.
            var opened = phone.Output.Last(l => l.StartsWith("[open] ")).Substring(7);
            Assert.EndsWith("Manuel surveillant.pdf", opened);
            // The stored file starts with the PDF header, so the document's content was
            // downloaded, not just its name.
            Assert.StartsWith("%PDF", File.ReadAllText(opened));

            // A manual published after that download comes with its file.
            var data = JsonNode.Parse(File.ReadAllText(server.DataFile));
            // Clones the second manual, gives it id 9 and a new label, and appends it to the
            // running server's data file.
            var manuel = data["manuels"][1].DeepClone();
            manuel["id"] = 9;
            manuel["libelle"] = "Guide surveillant";
            data["manuels"].AsArray().Add(manuel);
            File.WriteAllText(server.DataFile, data.ToJsonString());
            // Leaving the documents page and opening it again lists the new manual and downloads
            // its file.
            phone.Back();
            phone.TapOn("Documents");
            phone.Expect("Guide surveillant");
            phone.TapOn("Guide surveillant");
            opened = phone.Output.Last(l => l.StartsWith("[open] ")).Substring(7);
            Assert.EndsWith("Guide surveillant.pdf", opened);
            Assert.StartsWith("%PDF", File.ReadAllText(opened));
        }

        [Fact]
        public async Task Documents_Offline_TheStoredOnesStillListAndOpen()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "exam2026");
            phone.TapOn("Documents");
            phone.Expect("Procedure incident");
            phone.Back();
            // The network goes off after the first listing, so this listing and opening come from
            // stored files.
            phone.Net(false);
            phone.TapOn("Documents");
            phone.Expect("Manuel examinateur");
            phone.TapOn("Procedure incident");
            phone.Expect("[open] ");
            // This document is stored and opened as a .txt file.
            Assert.EndsWith("Procedure incident.txt", phone.Output.Last(l => l.StartsWith("[open] ")));
        }

        [Fact]
        public async Task SyncPage_QueuedTransfers_SendOne_ThenSendAll_ShowsThemSent()
        {
            await using var server = await CentreServer.StartAsync();
            var folder = SignOffline("Marie Dupont", "Lucia Garcia");
            using var phone = Phone.Start(dataFolder: folder);
            phone.LogIn("surveillant", "surv2026");
            phone.OpenSyncPage();
            // Both offline signatures are pending on the new device.
            phone.Expect("Pending | 2");
            Assert.Contains("Lucia Garcia", phone.Screen);

            // The upload icon on one row sends only that transfer, and it leaves the pending list.
            phone.TapIn("Marie Dupont", "upload_icon.png");
            phone.Expect("Pending | 1");
            Assert.DoesNotContain("Marie Dupont", phone.Screen);
            // The folder "21_TCF-CE" belongs to Marie Dupont.
            Assert.True(File.Exists(Path.Combine(server.Received, "21_TCF-CE", "signature.png")));

            phone.TapOn("button: Send all");
            phone.Expect("Everything is synchronised.");
            Assert.True(File.Exists(Path.Combine(server.Received, "7_TCF-CE", "signature.png")));
            // The Sent tab now lists both candidates.
            phone.TapOn("tap: Sent");
            phone.Expect("Lucia Garcia");
            Assert.Contains("Marie Dupont", phone.Screen);
        }

        [Fact]
        public async Task SyncPage_SendAll_CancelStopsAfterTheTransferBeingSent()
        {
            await using var server = await CentreServer.StartAsync();
            var folder = SignOffline("Marie Dupont", "Lucia Garcia");
            using var phone = Phone.Start(dataFolder: folder);
            phone.LogIn("surveillant", "surv2026");
            phone.OpenSyncPage();
            phone.Expect("Pending | 2");

            using (var silent = new SilentServer())
            {
                phone.PointServiceAt(silent.Url);
                // TapOn runs on a worker task because the send it starts stays in flight while the
                // silent server holds the request. Peek reads the screen meanwhile.
                var sendAll = Task.Run(() => phone.TapOn("button: Send all"));
                Assert.True(phone.Peek("Sending 1 of 2"), phone.Screen);
                var cancel = Task.Run(() => phone.TapOn("button: CANCEL"));
                Assert.True(phone.Peek("Cancelling..."), phone.Screen);
                // Disposing drops the held connections, so the interrupted send fails and both
                // taps return.
                silent.Dispose();
                await Task.WhenAll(sendAll, cancel);
            }

            // The interrupted first send, Marie's, is marked as waiting for a connection. The
            // cancelled second one was never tried and has no such note.
            phone.Expect("Pending | 2");
            Assert.Contains("Waiting for connection", phone.Line("Marie Dupont"));
            Assert.DoesNotContain("Waiting for connection", phone.Line("Lucia Garcia"));
        }

        [Fact]
        public async Task SyncPage_SendAll_GoesOnWhenTheCentreManagerLogsOut_AndEnds()
        {
            await using var server = await CentreServer.StartAsync();
            var folder = SignOffline("Marie Dupont");
            using var phone = Phone.Start(dataFolder: folder);
            phone.LogIn("responsable", "resp2026", "SyncPage");
            phone.Expect("Pending | 1");

            using (var silent = new SilentServer())
            {
                phone.PointServiceAt(silent.Url);
                var sendAll = Task.Run(() => phone.TapOn("button: Send all"));
                Assert.True(phone.Peek("Sending 1 of 1"), phone.Screen);
                // The menu and the log-out are tapped while the send hangs, each on its own task.
                var menu = Task.Run(() => phone.Menu());
                Assert.True(phone.Peek("Log out"), phone.Screen);
                var logOut = Task.Run(() => phone.TapOn("Log out"));
                Assert.True(phone.Peek("== LoginPage"), phone.Screen);
                silent.Dispose();
                await Task.WhenAll(sendAll, menu, logOut);
            }

            // Once the dropped connection ends the send, the app is no longer busy, even though
            // the user logged out in between.
            Assert.False((bool)phone.Invoke("SysaRen.App", "IsBusy"));
        }

        [Fact]
        public async Task SignatureOnline_IsAmongTheSentWithItsDate_AndOnTheServer()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            // Waiting for the done icon means the online send has finished in the background.
            phone.SignWrittenTest("Marie Dupont", "image done_icon_dark.png");
            phone.OpenSyncPage();
            phone.Expect("Everything is synchronised.");
            phone.TapOn("tap: Sent");
            phone.Expect("Marie Dupont");
            // The sent date is matched in month/day/year form, with today's date.
            Assert.Matches(@"260021 \| Marie Dupont \| .*TCF-CE \| Sent on " + DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), phone.Line("Marie Dupont"));

            // retour.json in the received folder carries the login of the user who signed.
            var retour = JsonNode.Parse(File.ReadAllText(Path.Combine(server.Received, "21_TCF-CE", "retour.json")));
            Assert.Equal("surveillant", (string)retour["identifiant"]);
            Assert.True(File.Exists(Path.Combine(server.Received, "21_TCF-CE", "signature.png")));
        }

        [Fact]
        public async Task NetworkOff_TheSentAttemptWaitsForTheConnection_AndNetOnSendsIt()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            // The network is off before signing, so the background send cannot go out.
            phone.Net(false);
            phone.SignWrittenTest("Lucia Garcia");
            phone.OpenSyncPage();
            phone.TapIn("Lucia Garcia", "upload_icon.png");
            phone.Expect("Waiting for connection");
            // Nothing has reached the server while the network is off.
            Assert.False(Directory.Exists(Path.Combine(server.Received, "7_TCF-CE")));

            phone.Net(true);
            // The file is checked straight after Net(true) with no wait, so turning the network on
            // sends the queued transfer right away.
            Assert.True(File.Exists(Path.Combine(server.Received, "7_TCF-CE", "signature.png")));
            phone.OpenSyncPage();
            phone.Expect("Everything is synchronised.");
            phone.TapOn("tap: Sent");
            phone.Expect("Lucia Garcia | Session : 2612 -- Test : TCF-CE | Sent on");
        }

        [Fact]
        public async Task ServerUnreachable_TheTransferWaitsForTheConnection()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            // The server stops after log-in, so the signature cannot be sent and stays pending.
            await server.DisposeAsync();
            phone.SignWrittenTest("Marie Dupont");
            phone.OpenSyncPage();
            phone.Expect("Pending | 1");
            Assert.Contains("Waiting for connection", phone.Line("Marie Dupont"));
        }

        [Fact]
        public async Task SendAgain_AsksFirst_TheServerRefusesASecondSending_UntilItForgetsTheFirst()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.SignWrittenTest("Marie Dupont", "image done_icon_dark.png");
            phone.OpenSyncPage();
            phone.TapOn("tap: Sent");
            phone.Expect("Marie Dupont");

            phone.TapIn("Marie Dupont", "upload_icon.png");
            // Resending a sent transfer first shows the earlier send date. The server then
            // refuses, and its own message is shown.
            phone.Expect("!! alert: Information / This transfer was already sent on");
            phone.Answer("OK");
            phone.Expect("The transfer could not be sent again: Le transfert de l'épreuve TCF-CE pour ce candidat a dejà été effectué");
            phone.Answer("OK");

            // Deleting the received folder makes the server accept the same transfer again.
            Directory.Delete(Path.Combine(server.Received, "21_TCF-CE"), true);
            phone.TapIn("Marie Dupont", "upload_icon.png");
            phone.Answer("OK");
            phone.Expect("The transfer was sent successfully.");
            Assert.True(File.Exists(Path.Combine(server.Received, "21_TCF-CE", "signature.png")));
        }

        [Fact]
        public async Task SentTransfer_ExportsByEmail_WithItsFiles()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.SignWrittenTest("Marie Dupont", "image done_icon_dark.png");
            phone.OpenSyncPage();
            phone.TapOn("tap: Sent");
            phone.TapIn("Marie Dupont", "down_expand_icon.png");
            phone.TapOn("button: Send by e-mail");
            phone.Expect("[email] ");
            // The subject names the candidate code, there are two attachments, and the "$" anchors
            // the match to the end of the line.
            Assert.Matches(@"subject=Transfer Candidat 260021 attachments=2$", phone.Output.Last(l => l.StartsWith("[email] ")));
        }

        [Fact]
        public async Task TransferInError_OnlyTheCentreManagerDeletesIt()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            var data = JsonNode.Parse(File.ReadAllText(server.DataFile));
            // Removes Lucia Garcia's first test from the server data, so the server rejects her
            // transfer with an error.
            var garcia = data["sessions"][0]["candidats"].AsArray().Single(c => (int)c["id_candidat"] == 7);
            garcia["epreuves"].AsArray().RemoveAt(0);
            File.WriteAllText(server.DataFile, data.ToJsonString());

            phone.SignWrittenTest("Lucia Garcia", "image report_problem_icon.png");
            phone.OpenSyncPage();
            phone.Expect("Épreuve inconnue pour ce candidat.");
            // The surveillant sees the error but has no delete icon.
            Assert.DoesNotContain("trash_icon", phone.Screen);

            phone.Menu();
            phone.TapOn("Log out");
            // The centre manager, on the same device, sees the same error and can delete it.
            phone.LogIn("responsable", "resp2026", "SyncPage");
            phone.Expect("Épreuve inconnue pour ce candidat.");
            phone.TapIn("Lucia Garcia", "trash_icon");
            phone.Expect("!! alert: Do you want to delete this transfer in error? [Yes] [No]");
            phone.Answer("Yes");
            phone.Expect("Everything is synchronised.");
            Assert.DoesNotContain("Lucia Garcia", phone.Screen);
        }

        [Fact]
        public async Task SentTransfers_OlderThanTheRetentionDays_ArePurgedAtTheNextMainMenuLoad()
        {
            await using var server = await CentreServer.StartAsync();
            string folder;
            using (var phone = Phone.Start())
            {
                phone.LogIn("surveillant", "surv2026");
                phone.SignWrittenTest("Marie Dupont", "image done_icon_dark.png");
                phone.SignWrittenTest("Lucia Garcia", "image done_icon_dark.png");
                // The app offers no way to age a transfer: its own database service stores the older dates.
                dynamic database = phone.Invoke("SysaRen.App", "Database");
                foreach (dynamic transfert in database.GetAllTransfertAsync().Result)
                {
                    // Marie Dupont (code 260021) is dated 16 days back and Lucia Garcia 14. After
                    // the restart Marie is gone and Lucia remains, so the retention limit lies
                    // between 14 and 16 days.
                    transfert.TransfertCompletionDate = DateTime.Now.AddDays(transfert.CodeCandidat == 260021 ? -16 : -14);
                    database.UpdateTransfertAsync(transfert).Wait();
                }
                // The folder is kept so the next device sees the back-dated transfers.
                folder = phone.DataFolder;
            }
            using (var phone = Phone.Start(dataFolder: folder))
            {
                // This log-in loads the main menu, and the purge happens there.
                phone.LogIn("surveillant", "surv2026");
                phone.OpenSyncPage();
                phone.TapOn("tap: Sent");
                phone.Expect("Lucia Garcia");
                Assert.DoesNotContain("Marie Dupont", phone.Screen);
            }
        }

        /// <summary>Signs the candidates' written tests with the network off on a fresh device, which is then switched off; returns its data folder.</summary>
        static string SignOffline(params string[] candidates)
        {
            // The device is disposed when the method returns. Only its data folder, with the
            // pending transfers, is handed on.
            using var phone = Phone.Start();
            phone.LogIn("surveillant", "surv2026");
            phone.Net(false);
            foreach (var candidate in candidates)
                phone.SignWrittenTest(candidate);
            return phone.DataFolder;
        }
    }

    static class SyncPhone
    {
        /// <summary>
        /// As the supervisor: the candidate's written test, from the candidates list to the signature popup's OK; then,
        /// when given, waits for the status that the test's row shows once its sending in the background has ended.
        /// </summary>
        public static void SignWrittenTest(this Phone phone, string candidate, string sentStatus = null)
        {
            phone.Menu();
            // The candidates list is opened from the side menu, so each signing starts the same
            // way from any page.
            phone.TapOn("| CANDIDATES");
            phone.Expect(candidate);
            phone.TapOn(candidate);
            phone.Expect("button: TESTS");
            phone.TapOn("button: TESTS");
            phone.Expect("edit_icon.png");
            phone.TapOn("edit_icon.png");
            phone.Expect("== SignaturePopup");
            // Draws the signature. The popup's OK then returns to the candidate's details page.
            phone.Sign();
            phone.TapOn("tap: OK");
            phone.Expect($"== {candidate} · CandidateDetailsPage");
            if (sentStatus != null)
                phone.Expect(sentStatus);
        }

        public static void OpenSyncPage(this Phone phone)
        {
            phone.Menu();
            phone.TapOn("Pending transfers");
            phone.Expect("== SyncPage");
        }

        /// <summary>The screen line holding the text.</summary>
        public static string Line(this Phone phone, string text) => phone.Screen.Split('\n').FirstOrDefault(l => l.Contains(text)) ?? "";

        /// <summary>Reads the screen while the app is still busy (a command in flight), until it shows the text.</summary>
        public static bool Peek(this Phone phone, string text, int timeoutMs = 10000)
        {
            // TickCount64 counts milliseconds. Each pass takes about 50 ms, so the default 10000
            // ms allows about 200 reads.
            for (var deadline = Environment.TickCount64 + timeoutMs; Environment.TickCount64 < deadline;)
            {
                // A text that never shows: WaitFor reads the screen and gives up without waiting for the app to settle.
                phone.WaitFor("\u0001", 50);
                if (phone.Screen.Contains(text))
                    return true;
            }
            return false;
        }

        /// <summary>Points the device's web-service proxy at another address, as its setting does.</summary>
        public static void PointServiceAt(this Phone phone, string url)
        {
            // Invoke returns the client's shared instance. Its Url property is set through
            // reflection.
            var service = phone.Invoke("SysaRen.Droid.Managers.SoapClient", "Instance");
            service.GetType().GetProperty("Url").SetValue(service, url);
        }
    }

    /// <summary>A web service that takes connections and answers none; once disposed, its address refuses them.</summary>
    sealed class SilentServer : IDisposable
    {
        /// <summary>
        /// Port 0, so the OS picks a free port.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Accepted clients are kept open, so a request gets no answer and no close until Dispose.
        /// </summary>
        readonly List<TcpClient> held = new List<TcpClient>();

        public SilentServer()
        {
            listener.Start();
            Url = $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/Service.svc";
            _ = Task.Run(async () =>
            {
                // The accept loop ends when Stop makes the pending accept throw, and that
                // exception is ignored.
                try { while (true) { var client = await listener.AcceptTcpClientAsync(); lock (held) held.Add(client); } }
                catch (Exception) { }
            });
        }

        public string Url { get; }

        public void Dispose()
        {
            // The listener stops first so no new clients are accepted. Disposing the held clients
            // then closes every connection the device is waiting on.
            listener.Stop();
            lock (held) held.ForEach(c => c.Dispose());
        }
    }
}
