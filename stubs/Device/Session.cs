// Stand-in for an Android device running the app, inside the app's own load context: its main thread (the main
// looper, where BeginInvokeOnMainThread and timers run, between the commands), the launcher start, the screen
// (ScreenReader), the touches and the dialogs Forms asks the platform to show. Phone drives it from outside.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using Android.App;
using SignaturePad.Forms;
using SysaRen.Stubs;
using SysaRen.Stubs.Android;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Switch = Xamarin.Forms.Switch;

namespace SysaRen.Device
{
    public sealed class Session
    {
        /// <summary>The app has settled when its main thread did nothing for this long and no request is out.</summary>
        const int QuietMs = 200;
        const int SettleTimeoutMs = 15000;

        readonly bool tablet;
        readonly string dataFolder;
        readonly Action<string> onScreen, onOutput;
        readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
        readonly AutoResetEvent wake = new AutoResetEvent(false);
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly List<string> output = new List<string>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        Thread thread;
        Exception startFailure;
        HttpRequests http;
        volatile bool stopping, closed;
        volatile string screenText = "";
        int commands;
        long lastRun, lastRender = -1;
        Screen shown = new Screen();
        object[] shownIdentity;
        bool autoPending;

        public Session(bool tablet, string dataFolder, Action<string> onScreen, Action<string> onOutput)
        {
            this.tablet = tablet;
            this.dataFolder = dataFolder;
            this.onScreen = onScreen;
            this.onOutput = onOutput;
        }

        public string Screen => screenText;
        public bool IsClosed => closed;

        public string[] Output
        {
            get { lock (output) return output.ToArray(); }
        }

        long Now => clock.ElapsedMilliseconds;
        bool Quiet => Now - lastRun >= QuietMs && http.InFlight == 0;

        #region main thread

        public void Start()
        {
            using (var started = new ManualResetEventSlim())
            {
                thread = new Thread(() => Main(started)) { IsBackground = true, Name = "main" };
                thread.Start();
                started.Wait();
            }
            if (startFailure != null)
                ExceptionDispatchInfo.Capture(startFailure).Throw();
            Interlocked.Increment(ref commands);
            Settle();
            Interlocked.Decrement(ref commands);
        }

        void Main(ManualResetEventSlim started)
        {
            try
            {
                // Type and assembly look-ups by name from this thread resolve in the app's load context.
                AssemblyLoadContext.GetLoadContext(typeof(Session).Assembly).EnterContextualReflection();
                http = new HttpRequests();
                DeviceState.DataFolder = dataFolder;
                DeviceState.IsTablet = tablet;
                DeviceState.Closed += OnClosed;
                DeviceOutput.Line += Write;
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) => Show(Dialog.Alert(a)));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) => Show(Dialog.ActionSheet(a)));
                MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) => Show(Dialog.Prompt(a)));
                MainLooper.Attach();
                var launcher = Assembly.Load("SysaRen.Droid").GetTypes()
                    .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                ActivityHost.Launch(launcher);
                lastRun = Now;
            }
            catch (Exception e)
            {
                startFailure = e;
            }
            started.Set();
            if (startFailure == null)
                Loop();
        }

        void Loop()
        {
            while (!stopping)
            {
                var ran = false;
                while (work.TryDequeue(out var action))
                    action();
                if (!closed && MainLooper.RunPending())
                {
                    lastRun = Now;
                    ran = true;
                }
                if (ran && !closed)
                {
                    ScreenReader.MarkShown();
                    if (onScreen != null && !Same(ScreenReader.Identity(dialogs.LastOrDefault()), shownIdentity))
                        autoPending = true;
                }
                if (autoPending && Volatile.Read(ref commands) == 0 && Quiet)
                {
                    autoPending = false;
                    if (Render())
                        onScreen(screenText);
                }
                if (!ran)
                    wake.WaitOne(5);
            }
            http.Dispose();
        }

        /// <summary>Runs <paramref name="func"/> on the main thread, between two turns of the looper, and waits for it.</summary>
        T OnMain<T>(Func<T> func)
        {
            if (Thread.CurrentThread == thread)
                return func();
            T result = default;
            Exception error = null;
            var done = new ManualResetEventSlim();
            work.Enqueue(() =>
            {
                try { result = func(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            wake.Set();
            while (!done.Wait(100))
                if (!thread.IsAlive)
                    throw new ObjectDisposedException("device", "the device is switched off");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Waits until the app has settled (quiet, and no busy indicator showing), then reads the screen.</summary>
        void Settle()
        {
            var deadline = Now + SettleTimeoutMs;
            while (!OnMain(() =>
            {
                if (closed || Now >= deadline || Quiet)
                {
                    Render();
                    return closed || Now >= deadline || !shown.Busy;
                }
                return false;
            }))
                Thread.Sleep(50);
        }

        /// <summary>Reads the screen; returns whether its text changed.</summary>
        bool Render()
        {
            if (!closed)
            {
                ScreenReader.MarkShown();
                shown = ScreenReader.Read(dialogs.LastOrDefault()?.Line);
                shownIdentity = ScreenReader.Identity(dialogs.LastOrDefault());
            }
            autoPending = false;
            lastRender = Now;
            var changed = shown.Text != screenText;
            screenText = shown.Text;
            return changed;
        }

        static bool Same(object[] a, object[] b) => a != null && b != null && a.SequenceEqual(b);

        #endregion

        #region what the phone does

        public string Command(string line)
        {
            Interlocked.Increment(ref commands);
            try
            {
                var remark = OnMain(() =>
                {
                    var r = Execute(line.Trim());
                    lastRun = Now;
                    return r;
                });
                Settle();
                return remark;
            }
            finally
            {
                Interlocked.Decrement(ref commands);
            }
        }

        public bool WaitFor(string text, int timeoutMs)
        {
            var deadline = Now + timeoutMs;
            while (true)
            {
                var found = OnMain(() =>
                {
                    if (lastRun >= lastRender)
                        Render();
                    return screenText.Contains(text, StringComparison.Ordinal)
                        || Output.Any(l => l.Contains(text, StringComparison.Ordinal));
                });
                if (found)
                {
                    Settle();
                    return true;
                }
                if (closed || Now >= deadline)
                    return false;
                Thread.Sleep(50);
            }
        }

        public object Invoke(string typeName, string memberName, object[] args)
        {
            args ??= Array.Empty<object>();
            return OnMain(() =>
            {
                var type = AssemblyLoadContext.GetLoadContext(typeof(Session).Assembly).Assemblies
                    .Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null) ?? Type.GetType(typeName)
                    ?? throw new ArgumentException("no type " + typeName);
                const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                var property = type.GetProperty(memberName, flags);
                var field = type.GetField(memberName, flags);
                if ((property != null || field != null) && args.Length <= 1)
                {
                    if (args.Length == 0)
                        return property != null ? property.GetValue(null) : field.GetValue(null);
                    if (property != null) property.SetValue(null, args[0]);
                    else field.SetValue(null, args[0]);
                    return null;
                }
                var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == memberName && m.GetParameters().Length == args.Length)
                    ?? throw new ArgumentException($"no static member {memberName} of {typeName} taking {args.Length} argument(s)");
                try { return method.Invoke(null, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            });
        }

        public void Stop()
        {
            stopping = true;
            wake.Set();
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join(5000);
        }

        /// <summary>One command on the main thread; returns a remark or null, throws when it cannot be done.</summary>
        string Execute(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0].ToLowerInvariant() : "show";
            var rest = line.Length > verb.Length ? line.Substring(verb.Length).Trim() : "";
            if (closed)
                throw new InvalidOperationException("the app is closed");
            var dialog = dialogs.LastOrDefault();
            switch (verb)
            {
                case "show":
                    return null;
                case "net":
                    if (rest != "on" && rest != "off") throw new ArgumentException("net on|off");
                    return App(() => Connectivity.SetNetworkAccess(rest == "on" ? NetworkAccess.Internet : NetworkAccess.None));
                case "battery":
                    if (words.Length < 2 || !int.TryParse(words[1], out var percent)) throw new ArgumentException("battery PCT [charging]");
                    DeviceState.BatteryPercent = percent;
                    DeviceState.IsCharging = words.Length > 2 && words[2].Equals("charging", StringComparison.OrdinalIgnoreCase);
                    return null;
                case "back":
                    ActivityHost.UserInteraction();
                    if (dialog != null)
                    {
                        dialogs.Remove(dialog);
                        return App(dialog.Dismiss);
                    }
                    return App(ActivityHost.Back);
                case "answer":
                    if (dialog == null) throw new InvalidOperationException("no alert is open");
                    var choice = dialog.Choose(rest);
                    ActivityHost.UserInteraction();
                    dialogs.Remove(dialog);
                    return App(choice);
            }
            if (dialog != null && verb is "tap" or "type" or "pick" or "check" or "menu" or "sign")
                throw new InvalidOperationException("an alert is open: answer it (answer TEXT) or press back");
            switch (verb)
            {
                case "menu":
                    var flyout = ScreenReader.Flyout() ?? throw new InvalidOperationException("this screen has no side menu");
                    ActivityHost.UserInteraction();
                    return App(() => flyout.IsPresented = !flyout.IsPresented);
                case "sign":
                    var pad = shown.Items.Select(i => i.Element).OfType<SignaturePadView>().FirstOrDefault()
                        ?? throw new InvalidOperationException("no signature pad on this screen");
                    ActivityHost.UserInteraction();
                    return App(() =>
                    {
                        // The pad always gets the same two fixed strokes, added in one go, not a
                        // line drawn by a finger.
                        pad.AddStroke(new[] { new Point(20, 60), new Point(40, 20), new Point(60, 70), new Point(80, 25), new Point(100, 60) });
                        pad.AddStroke(new[] { new Point(25, 80), new Point(110, 78) });
                    });
                case "tap":
                case "type":
                case "pick":
                case "check":
                    if (words.Length < 2 || !int.TryParse(words[1], out var n)) throw new ArgumentException(verb + " N ...");
                    var item = shown.Items.FirstOrDefault(i => i.N == n) ?? throw new ArgumentException($"no element {n} on this screen");
                    var text = words.Length > 2 ? words[2] : "";
                    ActivityHost.UserInteraction();
                    if (item.Disabled)
                        return $"element {n} is disabled: nothing happens";
                    return verb switch
                    {
                        "tap" => Tap(item),
                        "type" => TypeText(item, text),
                        "pick" => Pick(item, text),
                        _ => Check(item),
                    };
                default:
                    throw new ArgumentException("unknown command: " + verb);
            }
        }

        string Tap(Item item)
        {
            switch (item.Element)
            {
                // A tap gesture on the row's view takes the touch before the list does.
                case ViewCell cell when cell.View != null && ScreenReader.Taps(cell.View).Any():
                    // Every tap recognizer on the row's view fires once, whatever its
                    // NumberOfTapsRequired. On the platform, a single tap fires only the
                    // recognizers that need one tap.
                    return App(() => { foreach (var tap in ScreenReader.Taps(cell.View).ToList()) tap.SendTapped(cell.View); });
                case Cell cell:
                    return App(() => item.List.NotifyRowTapped(item.Row, cell));
                case Button button:
                    return App(() => { button.SendPressed(); button.SendReleased(); button.SendClicked(); });
                case ImageButton button:
                    return App(() => { button.SendPressed(); button.SendReleased(); button.SendClicked(); });
                case View view when ScreenReader.Taps(view).Any():
                    // As with rows, every tap recognizer fires once, regardless of
                    // NumberOfTapsRequired, so handlers meant for a double tap run on a single tap
                    // here.
                    return App(() => { foreach (var tap in ScreenReader.Taps(view).ToList()) tap.SendTapped(view); });
                case CheckBox _:
                case Switch _:
                    return Check(item);
                case InputView _:
                    return $"use type {item.N} TEXT to type here";
                case Picker _:
                case DatePicker _:
                    return $"use pick {item.N} ITEM to choose here";
                case SignaturePadView _:
                    return "use sign to sign here";
                default:
                    return "nothing happens";
            }
        }

        string TypeText(Item item, string text)
        {
            if (!(item.Element is InputView input)) throw new ArgumentException($"element {item.N} takes no typing");
            if (input.IsReadOnly) return $"element {item.N} is read-only: nothing happens";
            if (text.Length > input.MaxLength) text = text.Substring(0, input.MaxLength);
            // The whole text is set in one step, replacing what was there. A keyboard changes it
            // one character at a time, so TextChanged comes once with the full new text. The field
            // is never focused first, so no Focused or Unfocused event fires.
            return App(() => input.Text = text);
        }

        string Pick(Item item, string text)
        {
            switch (item.Element)
            {
                case Picker picker:
                    var index = picker.Items.IndexOf(text);
                    if (index < 0) index = picker.Items.ToList().FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    if (index < 0) throw new ArgumentException($"element {item.N} has no item \"{text}\" ({string.Join(", ", picker.Items)})");
                    return App(() => picker.SelectedIndex = index);
                case DatePicker datePicker:
                    if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date)
                        && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        throw new ArgumentException($"not a date: {text}");
                    return App(() => datePicker.Date = date.Date);
                default:
                    throw new ArgumentException($"element {item.N} has nothing to pick");
            }
        }

        string Check(Item item)
        {
            switch (item.Element)
            {
                case CheckBox box:
                    return App(() => box.IsChecked = !box.IsChecked);
                case Switch toggle:
                    return App(() => toggle.IsToggled = !toggle.IsToggled);
                default:
                    throw new ArgumentException($"element {item.N} is no check box or switch");
            }
        }

        /// <summary>Runs the app's reaction to a touch; a failure in it is reported as the main looper reports its own.</summary>
        static string App(Action action)
        {
            try
            {
                action();
                return null;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return "the app failed: " + e.Message;
            }
        }

        #endregion

        #region what the device shows besides the app's pages

        void Show(Dialog dialog)
        {
            dialogs.Add(dialog);
            Write(dialog.Line);
        }

        void Write(string line)
        {
            lock (output) output.Add(line);
            onOutput?.Invoke(line);
        }

        void OnClosed()
        {
            closed = true;
            dialogs.Clear();
            Write("[closed] the app has closed");
            wake.Set();
        }

        /// <summary>An alert, action sheet or prompt that Forms asked the platform to show, with its choices.</summary>
        sealed class Dialog
        {
            public string Line;
            string[] choices;
            bool anyText;
            Action<string> answer;
            public Action Dismiss;

            public Action Choose(string text)
            {
                var choice = choices.FirstOrDefault(c => string.Equals(c, text, StringComparison.OrdinalIgnoreCase)) ?? (anyText ? text : null);
                if (choice == null)
                    throw new ArgumentException($"no such choice: {text} (choices: {string.Join(", ", choices)})");
                return () => answer(choice);
            }

            static string Head(string kind, string title, string message) =>
                $"!! {kind}: " + string.Join(" / ", new[] { title, message }.Where(s => !string.IsNullOrEmpty(s)).Select(Flat));

            static string Buttons(IEnumerable<string> buttons) => string.Concat(buttons.Where(b => b != null).Select(b => $" [{Flat(b)}]"));

            static string Flat(string s) => s.Replace("\r\n", " / ").Replace('\n', ' ');

            public static Dialog Alert(AlertArguments a) => new Dialog
            {
                Line = Head("alert", a.Title, a.Message) + Buttons(new[] { a.Accept, a.Cancel }),
                choices = new[] { a.Accept, a.Cancel }.Where(c => c != null).ToArray(),
                answer = c => a.SetResult(c == a.Accept),
                Dismiss = () => a.SetResult(false),
            };

            public static Dialog ActionSheet(ActionSheetArguments a)
            {
                var choices = (a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Destruction, a.Cancel }).Where(c => c != null).ToArray();
                return new Dialog
                {
                    Line = Head("choose", a.Title, null) + Buttons(choices),
                    choices = choices,
                    answer = a.SetResult,
                    Dismiss = () => a.SetResult(null),
                };
            }

            /// <summary>The answer is the text typed and accepted, or the cancel button.</summary>
            public static Dialog Prompt(PromptArguments a) => new Dialog
            {
                Line = Head("prompt", a.Title, a.Message) + (string.IsNullOrEmpty(a.Placeholder) ? "" : $" \"{a.Placeholder}\"")
                    + (string.IsNullOrEmpty(a.InitialValue) ? "" : $" {a.InitialValue}") + Buttons(new[] { a.Accept, a.Cancel }),
                choices = new[] { a.Cancel }.Where(c => c != null).ToArray(),
                anyText = true,
                answer = text => a.SetResult(text == a.Cancel ? null
                    : a.MaxLength >= 0 && text.Length > a.MaxLength ? text.Substring(0, a.MaxLength) : text),
                Dismiss = () => a.SetResult(null),
            };
        }

        #endregion

        /// <summary>Counts the app's HTTP requests under way (System.Net.Http's events), so that settling waits for the server.</summary>
        sealed class HttpRequests : EventListener
        {
            int inFlight;
            public int InFlight => Math.Max(0, Volatile.Read(ref inFlight));

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart") Interlocked.Increment(ref inFlight);
                else if (e.EventName == "RequestStop") Interlocked.Decrement(ref inFlight);
            }
        }
    }
}
