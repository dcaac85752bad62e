/*
 * Contract to delete a file by path, reporting success as a bool.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public interface IDBHelper
    {
        bool DeleteFile(string filePath);
    }
}
