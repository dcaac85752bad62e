// Stand-in for AndroidX's AppCompatActivity and FileProvider (Xamarin.AndroidX.AppCompat, Xamarin.AndroidX.Core).
using System;
using System.IO;
using System.Linq;
using Android.Content;
using SysaRen.Stubs.Android;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// content://authority/root-name/relative-path for a file under one of the roots that the provider's paths
        /// file (from the manifest) declares; throws for an unknown authority or a file outside every root.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var paths = AppManifest.ProviderPaths(authority)
                ?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            foreach (var root in paths.Elements())
            {
                var folder = root.Name.LocalName switch
                {
                    "files-path" => context.FilesDir.AbsolutePath,
                    "cache-path" => Path.Combine(DeviceState.DataFolder, "cache"),
                    _ => null,
                };
                if (folder == null) continue;
                folder = Path.GetFullPath(Path.Combine(folder, (string)root.Attribute("path") ?? "."));
                var relative = Path.GetRelativePath(folder, file.AbsolutePath);
                if (relative.StartsWith("..") || Path.IsPathRooted(relative)) continue;
                var name = (string)root.Attribute("name");
                var encoded = string.Join("/", relative.Split(Path.DirectorySeparatorChar).Select(System.Uri.EscapeDataString));
                return new Android.Net.Uri($"content://{authority}/{name}/{encoded}", file.AbsolutePath);
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}
