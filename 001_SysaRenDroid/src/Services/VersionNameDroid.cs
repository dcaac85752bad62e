/*
 * Reads the app's own package name from the application context, and its version name from the
 * package manager's info for that package. ApplicationStore and OpenFileHelper rely on the package
 * name.
 */
using Xamarin.Forms;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Droid.Services
{
    public class VersionNameDroid : IVersionName
    {
        public string VersionName
        {
            get
            {
                return Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
            }
        }
        public string GetPackageName()
        {
            return Android.App.Application.Context.PackageName;
        }
    }
}
