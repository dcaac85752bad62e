using Rg.Plugins.Popup.Services;
using SysaRen.Core.Controls;
using SysaRen.Core.Controls.Form;
using SysaRen.Core.Controls.PopupModal;
using SysaRen.Core.Converters;
using SysaRen.Core.Enums;
using SysaRen.Core.Extensions;
using SysaRen.Core.Helpers;
using SysaRen.Core.Logic;
using SysaRen.Core.Models.Configuration;
using SysaRen.Core.Models.Db;
using SysaRen.Core.Models.Front;
using SysaRen.Core.Models.Xlsx;
using SysaRen.Core.Resx;
using SysaRen.Core.Services.Api;
using SysaRen.Core.Services.Api.Filter;
using SysaRen.Core.Services.Api.Parameters;
using SysaRen.Core.Services.Exceptions;
using SysaRen.Core.Views.Common.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CandidatesPageT : ContentPage {
		/// <summary>
		/// Code-behind only loads the compiled XAML; sorting, arrows, busy dimming and item taps
		/// all come from bindings, so whatever is set as BindingContext must supply FilterCommand,
		/// CandidatesSource and IsBusy.
		/// </summary>
		public CandidatesPageT () {
			InitializeComponent ();
		}
	}
}
