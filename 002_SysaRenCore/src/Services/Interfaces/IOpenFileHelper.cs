/*
 * Contract to open a file at a path asynchronously, given its extension.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IOpenFileHelper
    {
        System.Threading.Tasks.Task OpenFileAsync(string filePath, string extension);
    }
}
