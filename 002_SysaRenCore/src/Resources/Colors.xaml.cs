/*
 * Backs a compiled XAML resource dictionary that is filled from its markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Resources {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Colors : ResourceDictionary {

        public Colors ()
        {
            // Without this call the dictionary has none of its markup entries.
            InitializeComponent ();
        }
    }
}
