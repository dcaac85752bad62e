/*
 * Holds shared strings: the culture names that ResxHelper and Settings compare and store, and the
 * base name of the resource set.
 */
namespace SysaRen.Core.Helpers
{
    public class Constants
    {
        public static readonly string LocalizationDefault = "Default";
        public static readonly string LocalizationFrFr = "fr-FR";
        public static readonly string DefaultResourceBaseName = "SysaRen.Core.Resources.Resources";
        
        public static readonly string TeletransmissionAlreadyDone = "pour ce candidat a dejà été effectué le";
    }
}
