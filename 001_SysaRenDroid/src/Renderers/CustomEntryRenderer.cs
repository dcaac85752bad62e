/*
 * Registers a native renderer for CustomEntry that, once the Android view exists, replaces its
 * background with a transparent drawable and turns off keyboard suggestions.
 */
using Android.Graphics.Drawables;
using SysaRen.Core.Controls;
using SysaRen.Droid.Renderers;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]

namespace SysaRen.Droid.Renderers
{
    public class CustomEntryRenderer: Xamarin.Forms.Platform.Android.EntryRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            // Control is null until the native EditText is created, so styling is skipped on those
            // calls.
            if (Control == null) return;

            //Background Remove 
            GradientDrawable gd = new GradientDrawable();
            gd.SetColor(Android.Graphics.Color.Transparent.ToArgb());
            Control.SetBackgroundDrawable(gd);
			
			// Autocorrect
			Control.SetRawInputType(Android.Text.InputTypes.TextFlagNoSuggestions);
        }
    }
}
