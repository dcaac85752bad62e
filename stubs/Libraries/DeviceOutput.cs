// Stand-in for the phone's screen outside the app (toasts, e-mail composer, file viewer, browser, store,
// settings): every stand-in writes what the device would show there as one line through Write.
using System;

namespace SysaRen.Stubs
{
    public static class DeviceOutput
    {
        public static event Action<string> Line;

        public static void Write(string line)
        {
            var handler = Line;
            if (handler != null)
                handler(line);
            else
                Console.Out.WriteLine(line);
        }
    }
}
