// Stand-in for Mono.Android's Java.Lang.Object, Java.IO.File and Java.Util.Locale.
using System.Globalization;
using System.IO;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        public void Dispose() { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) => AbsolutePath = Path.GetFullPath(pathname);

        public string AbsolutePath { get; }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string name;

        Locale(string name) => this.name = name;

        /// <summary>The device's locale: the machine's culture (not the app's thread culture), written language_COUNTRY.</summary>
        public static Locale Default => new Locale(CultureInfo.InstalledUICulture.Name.Replace('-', '_'));

        public override string ToString() => name;
    }
}
