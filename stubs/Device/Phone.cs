// Stand-in for an Android phone or tablet in the hand of a person or a test: starts the app as a fresh process
// (its own load context, see DeviceLoadContext), shows its screen as text and takes touches. It talks to the
// device inside that context (Session) through .NET types only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace SysaRen.Device
{
    public sealed class Phone : IDisposable
    {
        readonly dynamic session;

        Phone(dynamic session, string dataFolder)
        {
            this.session = session;
            DataFolder = dataFolder;
        }

        /// <summary>
        /// Switches a device on and starts the app from its launcher, as a tap on its icon does; returns once the
        /// app has settled. <paramref name="dataFolder"/> null gives a fresh empty folder. onScreen gets the screen
        /// each time the page changes by itself; onOutput gets each output line (toast, e-mail, alert...) as it comes.
        /// </summary>
        public static Phone Start(bool tablet = false, string dataFolder = null, Action<string> onScreen = null, Action<string> onOutput = null)
        {
            dataFolder ??= Path.Combine(Path.GetTempPath(), "SysaRen.Device", Guid.NewGuid().ToString("N"));
            var assembly = typeof(Phone).Assembly;
            var context = new DeviceLoadContext(Path.GetDirectoryName(assembly.Location));
            var type = context.LoadFromAssemblyName(assembly.GetName()).GetType(typeof(Phone).Namespace + ".Session", true);
            var phone = new Phone(Activator.CreateInstance(type, tablet, dataFolder, onScreen, onOutput), dataFolder);
            phone.session.Start();
            return phone;
        }

        /// <summary>The device's data folder (its HOME: Documents/, files/, cache/).</summary>
        public string DataFolder { get; }

        /// <summary>The current screen as text, as last shown: title line, numbered elements, open alert.</summary>
        public string Screen => session.Screen;

        /// <summary>What the device showed outside the app's pages, in order: toasts, e-mails, opened files, alerts...</summary>
        public IReadOnlyList<string> Output => (string[])session.Output;

        public bool IsClosed => session.IsClosed;

        public void Tap(int n) => Do($"tap {n}");
        public void Type(int n, string text) => Do($"type {n} {text}");
        public void Pick(int n, string item) => Do($"pick {n} {item}");
        public void Check(int n) => Do($"check {n}");
        public void Back() => Do("back");
        public void Menu() => Do("menu");
        public void Sign() => Do("sign");
        public void Answer(string text) => Do($"answer {text}");
        public void Net(bool on) => Do(on ? "net on" : "net off");
        public void Battery(int percent, bool charging = false) => Do($"battery {percent}" + (charging ? " charging" : ""));
        public void Show() => Do("show");

        /// <summary>
        /// Runs one command line (see README: tap N, type N text, ...), waits until the app settles and returns a
        /// remark (such as "element 3 is disabled") or null. A command the device cannot carry out throws.
        /// </summary>
        public string Do(string command) => session.Command(command);

        /// <summary>Lets the app run until the screen or an output line contains <paramref name="text"/>; false on time-out.</summary>
        public bool WaitFor(string text, int timeoutMs = 10000) => session.WaitFor(text, timeoutMs);

        /// <summary>The number of the first element whose line contains <paramref name="text"/>, or -1.</summary>
        public int Find(string text)
        {
            foreach (var line in Screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*\[(\d+)\]");
                if (m.Success && line.IndexOf(text, StringComparison.Ordinal) >= 0)
                    return int.Parse(m.Groups[1].Value);
            }
            return -1;
        }

        /// <summary>
        /// For tests only: on the app's main thread, gets (no argument) or sets (one argument) a static property or
        /// field, or calls a static method, of a type of the app (full name). Arguments and result are .NET types.
        /// </summary>
        public object Invoke(string typeName, string memberName, params object[] args) => session.Invoke(typeName, memberName, args);

        /// <summary>Switches the device off: its main thread stops.</summary>
        public void Dispose() => session.Stop();
    }
}
