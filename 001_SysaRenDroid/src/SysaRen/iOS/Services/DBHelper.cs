/*
 * Deletes a file if it exists. It returns true only after a successful delete. A missing path
 * gives false, and so does any exception, which is logged through ILog.
 */
using System;
using System.IO;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Forms;

namespace SysaRen.iOS.Services
{
    public class DBHelper : IDBHelper
    {
        public bool DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                DependencyService.Get<ILog>().Log(null, e);
                return false;
            }
        }
    }
}
