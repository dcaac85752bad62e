using SysaRen.Core.Core.Service.Common;
using SysaRen.Core.Core.Xamarin.Common;
using SysaRen.Core.Extensions;
using SysaRen.Core.Models.Common.SysaRen.Core.Models.Common;
using SysaRen.Core.Views.Groups.GroupPopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidatesPageT : ContentPage
    {
        #region Constructors

        /// <summary>
        /// XamlCompilation here means layout errors surface at build time.
        /// </summary>
        public CandidatesPageT()
        {
            // InitializeComponent loads the XAML-declared controls; named elements stay null until
            // it runs, so it must come first.
            InitializeComponent();
        }

        #endregion
    }
}
