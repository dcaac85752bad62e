using Xamarin.Forms;

namespace SysaRen.Core.Controls {
	public partial class AndroidPage : ContentPage , IShader {
		public AndroidPage() {
			InitializeComponent();
		}

        protected override bool OnBackButtonPressed() {
            base.OnBackButtonPressed();

            // The shell decides whether the back press is consumed; its result replaces the base
            // result.
            return ApplicationModel.AppShell.H8_OnBackButtonPressed();
        }
    }
}
