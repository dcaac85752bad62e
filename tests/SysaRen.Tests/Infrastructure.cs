/*
 * Starts the test server in-process from the server assembly, which is referenced under the extern
 * alias "server". The server gets a free loopback port and its own copy of stubs/Server/data.json,
 * and the device is pointed at it through a process-wide environment variable. The assembly turns
 * off test parallelization. The Phone extensions wrap finding, tapping, typing and waiting in
 * assertions whose messages dump the current screen, so a failed step shows what the device
 * displayed.
 */
extern alias server;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SysaRen.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port, with its own copy of the data and its own folder of what it
    /// receives; the device's proxy is pointed at it.
    /// </summary>
    public sealed class CentreServer : IAsyncDisposable
    {
        readonly Microsoft.AspNetCore.Builder.WebApplication app;

        public string Received { get; }
        public string DataFile { get; }

        CentreServer(Microsoft.AspNetCore.Builder.WebApplication app, string dataFile, string received)
        {
            this.app = app;
            DataFile = dataFile;
            Received = received;
        }

        public static async Task<CentreServer> StartAsync(Action<JsonNode> changeData = null)
        {
            var folder = Path.Combine(Path.GetTempPath(), "SysaRen.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Comments in the source data.json are skipped when parsing. changeData edits the
            // parsed tree before the copy is written, so the source file never changes. For
            // example, data => data["version_application_min"] = "2.0" writes that field only into
            // this test's folder.
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(ServerProject, "data.json")), null, new System.Text.Json.JsonDocumentOptions { CommentHandling = System.Text.Json.JsonCommentHandling.Skip });
            changeData?.Invoke(data);
            var dataFile = Path.Combine(folder, "data.json");
            File.WriteAllText(dataFile, data.ToJsonString());
            var received = Path.Combine(folder, "received");

            // Binding port 0 lets the OS choose a free port. The listener is stopped straight away
            // so the web app can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var url = $"http://localhost:{port}";
            // The server takes its port, data file and received folder as command-line style
            // arguments.
            var app = server::SysaRen.Stubs.Server.Program.Build(new[] { "--urls", url, "--data", dataFile, "--received", received });
            await app.StartAsync();
            // This is set only after the app has started listening. The variable is process-wide,
            // so the most recently started server is the one the device calls.
            Environment.SetEnvironmentVariable("SYSAREN_SERVICE_URL", url + "/Service.svc");
            return new CentreServer(app, dataFile, received);
        }

        /// <summary>
        /// Climbs five folders from the test output folder, then goes into stubs/Server, so it
        /// depends on where the build places the test binaries.
        /// </summary>
        static string ServerProject => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Server"));

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }

    static class PhoneExtensions
    {
        /// <summary>Taps the first element whose line holds the text.</summary>
        public static void TapOn(this Phone phone, string text)
        {
            // A found element has a positive number. Zero or less fails here, with the whole
            // screen in the message.
            var n = phone.Find(text);
            Assert.True(n > 0, $"no element \"{text}\" on\n{phone.Screen}");
            phone.Tap(n);
        }

        public static void TypeIn(this Phone phone, string field, string text)
        {
            var n = phone.Find(field);
            Assert.True(n > 0, $"no entry \"{field}\" on\n{phone.Screen}");
            phone.Type(n, text);
        }

        public static void Expect(this Phone phone, string text, int timeoutMs = 15000)
        {
            // WaitFor returns false once timeoutMs passes. The message then carries both the
            // screen and the device's output lines.
            Assert.True(phone.WaitFor(text, timeoutMs), $"\"{text}\" never shown; screen:\n{phone.Screen}\noutput:\n{string.Join("\n", phone.Output)}");
        }

        /// <summary>Logs in on the login page and waits for the page the user lands on.</summary>
        public static void LogIn(this Phone phone, string login, string password, string expected = "MainMenuPage")
        {
            phone.Expect("entry \"Username\"");
            phone.TypeIn("entry \"Username\"", login);
            phone.TypeIn("entry \"Password\"", password);
            phone.TapOn("button: Log in");
            // Passing null skips the wait. Tests that expect an error message or an alert use it
            // instead of a landing page.
            if (expected != null)
                phone.Expect(expected, 30000);
        }
    }
}
