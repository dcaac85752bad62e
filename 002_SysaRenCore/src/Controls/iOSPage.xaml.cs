using Xamarin.Forms;

namespace SysaRen.Core.Controls {
	public partial class iOSPage : ContentPage , IShader {
		/// <summary>
		/// Exposes TopStackLayout for the app; otherwise a plain content page.
		/// </summary>
		public iOSPage() {
			InitializeComponent();
		}
	}
}
