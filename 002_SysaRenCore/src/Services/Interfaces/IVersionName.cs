/*
 * Contract giving the app's version name and its package name.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IVersionName
    {
        string VersionName { get; }
        string GetPackageName();
    }
}
