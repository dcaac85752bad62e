/*
 * A plain carrier of three boolean flags, each false until set.
 */
namespace SysaRen.Core.Models.Parameters
{
    public class SignaturePopupClosedParameter
    {
        public bool LaunchedEO { get; set; }
        public bool SavedSign { get; set; }
        public bool LaunchedCandidateDetails { get; set; }
    }
}
