/*
 * Static state shared across the app: a flag plus one candidate and one epreuve, kept until they
 * are overwritten.
 */
using SysaRen.Core.Models;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Helpers
{
    public class CandidatesPopupHelper
    {
        public static bool DisplayPopupAngain { get; set; }
        public static Candidate Temporary_Candidat { get; set; }
        public static Epreuve Temporary_Epreuve { get; set; }
    }
}
