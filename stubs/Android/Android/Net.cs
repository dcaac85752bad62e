// Stand-in for Mono.Android's Android.Net.Uri, Android.Webkit.MimeTypeMap and Android.Manifest.Permission.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        internal Uri(string text, string filePath)
        {
            this.text = text;
            FilePath = filePath;
        }

        /// <summary>The file on the device that this file:// or content:// address names.</summary>
        internal string FilePath { get; }

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri, file.AbsolutePath);

        public override string ToString() => text;
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// This table has far fewer extensions than Android's; any extension not listed gives null
        /// from GetMimeTypeFromExtension.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["pdf"] = "application/pdf",
            ["doc"] = "application/msword",
            ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel",
            ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint",
            ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["txt"] = "text/plain",
            ["jpg"] = "image/jpeg",
            ["jpeg"] = "image/jpeg",
            ["png"] = "image/png",
            ["mp3"] = "audio/mpeg",
            ["m4a"] = "audio/mp4",
            ["mp4"] = "video/mp4",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>The extension of the URL's last path segment, or "" when that segment holds other than [A-Za-z0-9_.()%-].</summary>
        public static string GetFileExtensionFromUrl(string url)
        {
            var path = url.Split('#')[0].Split('?')[0];
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return name.Length > 0 && dot >= 0 && Regex.IsMatch(name, @"^[a-zA-Z_0-9\.\-\(\)\%]+$") ? name.Substring(dot + 1) : "";
        }

        public string GetMimeTypeFromExtension(string extension)
            => extension != null && types.TryGetValue(extension.ToLowerInvariant(), out var type) ? type : null;
    }
}

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
