// Stand-in for the fresh process Android gives an app each time it starts: every started device loads the app's
// assemblies (everything next to this one that is not part of .NET itself) anew, so no static state of one run
// reaches the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace SysaRen.Device
{
    internal sealed class DeviceLoadContext : AssemblyLoadContext
    {
        readonly string folder;
        readonly string shared = Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "..", "..")) + Path.DirectorySeparatorChar;
        readonly Dictionary<string, string> trusted = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DeviceLoadContext(string folder) : base("SysaRen device")
        {
            this.folder = folder;
            foreach (var path in ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") ?? "").Split(Path.PathSeparator))
                if (path.Length > 0)
                    trusted[Path.GetFileNameWithoutExtension(path)] = path;
        }

        /// <summary>.NET's own assemblies (its shared frameworks) stay shared; the app's are loaded again.</summary>
        protected override Assembly Load(AssemblyName name)
        {
            if (trusted.TryGetValue(name.Name, out var path))
                return path.StartsWith(shared, StringComparison.Ordinal) ? null : LoadFromAssemblyPath(path);
            path = Path.Combine(folder, name.CultureName ?? "", name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
