/*
 * Resolves app-local file locations: either a file name joined onto the MyDocuments special
 * folder, or the bare absolute path of the application's internal files directory.
 */
using System.IO;
using SysaRen.Core.Services.Interfaces;
using Environment = System.Environment;

namespace SysaRen.Droid.Helpers
{
    public class LocalFileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            string docFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return Path.Combine(docFolder, filename);
        }

        public string GetLocalDownloadsFilePath()
        {
            string docFolder = Android.App.Application.Context.FilesDir.AbsolutePath;
            return docFolder;
        }
    }
}
