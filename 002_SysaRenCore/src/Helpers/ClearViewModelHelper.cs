/*
 * Resets the shared CandidatesViewModel obtained from DependencyService. It clears the epreuve,
 * the missing-signing filter, the candidate list and the displayed count.
 */
using SysaRen.Core.Models;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;

namespace SysaRen.Core.Helpers
{
    public class ClearViewModelHelper
    {
        public static void ClearCandidateViewModel()
        {
            CandidatesViewModel candidatesViewModel = DependencyService.Get<CandidatesViewModel>();
            candidatesViewModel.SetEpreuveAndFilterMissingSigningVisibility(null, false);
            candidatesViewModel.CandidatesSource = null;
            candidatesViewModel.NumberOfCandidates = string.Empty;
        }
    }
}
