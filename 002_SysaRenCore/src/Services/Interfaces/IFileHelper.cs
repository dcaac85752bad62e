/*
 * Contract that builds a local path for a file name and gives a downloads path.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
        string GetLocalDownloadsFilePath();
    }
}
