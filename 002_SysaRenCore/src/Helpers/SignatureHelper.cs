/*
 * Provides a single lazily created instance through Instance; the private constructor blocks any
 * other construction.
 */
using SysaRen.Core.ViewModels.Common;
using SysaRen.Core.ViewModels.Core;
using Xamarin.Forms;

namespace SysaRen.Core.Helpers
{
    public class SignatureHelper
    {
        private static SignatureHelper instance = null;

        private SignatureHelper()
        {
        }

        public static SignatureHelper Instance => instance ?? (instance = new SignatureHelper());
    }
}
