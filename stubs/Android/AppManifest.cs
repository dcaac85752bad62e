// Stand-in for Android's package manager records: what Android reads from the app's AndroidManifest.xml (package
// name, versionName, content providers) and from its res/xml files, found next to the running assembly.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SysaRen.Stubs.Android
{
    internal static class AppManifest
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static XDocument document;

        static XDocument Document => document ??= XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        public static string PackageName => (string)Document.Root.Attribute("package");

        public static string VersionName => (string)Document.Root.Attribute(android + "versionName");

        /// <summary>The file paths of the provider declared with this authority (its FILE_PROVIDER_PATHS), or null.</summary>
        public static XElement ProviderPaths(string authority)
        {
            var provider = Document.Descendants("provider")
                .FirstOrDefault(p => ((string)p.Attribute(android + "authorities"))?.Split(';').Contains(authority) == true);
            var resource = (string)provider?.Elements("meta-data")
                .FirstOrDefault(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS")
                ?.Attribute(android + "resource");
            if (resource == null) return null;
            // "@xml/file_paths" is Resources/xml/file_paths.xml
            var parts = resource.TrimStart('@').Split('/');
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", parts[0], parts[1] + ".xml")).Root;
        }
    }
}
