/*
 * Contract to locate the app store page, parse a version from its HTML, and open it.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IApplicationStore
    {
        string Get_ApplicationStoreUrl();
        double? Get_LastVersionFromHtmlSource(string source);
        void RedirectToStore(string url);
    }
}
