// Stand-in for a person's hands on an Android phone or tablet: starts the device (Phone), prints each screen,
// reads touches as commands from the standard input.
using System;
using System.IO;

namespace SysaRen.Device
{
    internal static class Program
    {
        const string Help = "commands: tap N | type N TEXT | pick N ITEM | check N | back | menu | sign | answer TEXT"
            + " | net on|off | battery PCT [charging] | show | help | quit";

        static int Main(string[] args)
        {
            var tablet = Array.IndexOf(args, "--tablet") >= 0;
            var i = Array.IndexOf(args, "--data");
            var data = i >= 0 && i + 1 < args.Length ? args[i + 1] : Path.Combine(Path.GetTempPath(), "SysaRen.Device", tablet ? "tablet" : "phone");
            var gate = new object();
            void Print(string text)
            {
                lock (gate) Console.WriteLine(text);
            }

            Print($"SysaRen on a {(tablet ? "tablet" : "phone")}, data in {Path.GetFullPath(data)}; {Help}");
            // An open alert is part of the screen, so it is printed with the screen.
            using var phone = Phone.Start(tablet, data, Print, line =>
            {
                if (!line.StartsWith("!!", StringComparison.Ordinal)) Print(line);
                if (line.StartsWith("[closed]", StringComparison.Ordinal)) Environment.Exit(0);
            });
            Print(phone.Screen);
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                command = command.Trim();
                if (command.Length == 0) continue;
                if (Console.IsInputRedirected) Print("> " + command);
                if (command == "quit") break;
                if (command == "help")
                {
                    Print(Help);
                    continue;
                }
                try
                {
                    var remark = phone.Do(command);
                    if (remark != null) Print("-- " + remark);
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
                {
                    Print("error: " + e.Message);
                    continue;
                }
                Print(phone.Screen);
            }
            return 0;
        }
    }
}
