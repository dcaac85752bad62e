// Stand-in for the fresh process Android gives an app each time it starts: every started device loads the app's
// assemblies (everything next to this one that is not part of .NET itself) anew, so no static state of one run
// reaches the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace SysaRen.Device
{
    internal sealed class DeviceLoadContext : AssemblyLoadContext
    {
        readonly string folder;
        readonly Dictionary<string, string> platform = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DeviceLoadContext(string folder) : base("SysaRen device")
        {
            this.folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder)) + Path.DirectorySeparatorChar;
            // The trusted platform assemblies are .NET's and the app's; .NET's are those outside the app's folder.
            foreach (var path in ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") ?? "").Split(Path.PathSeparator))
                if (path.Length > 0)
                    platform[Path.GetFileNameWithoutExtension(path)] = path;
        }

        protected override Assembly Load(AssemblyName name)
        {
            if (platform.TryGetValue(name.Name, out var path))
                return path.StartsWith(folder, StringComparison.Ordinal) ? LoadFromAssemblyPath(path) : null;
            path = Path.Combine(folder, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
