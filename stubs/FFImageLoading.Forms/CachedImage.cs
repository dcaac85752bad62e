// Stand-in for FFImageLoading.Forms' CachedImage: an Xamarin.Forms Image (its Source and SourceProperty)
// with the DownsampleToViewSize flag SysaRen sets. Only the members SysaRen calls.
using Xamarin.Forms;

namespace FFImageLoading
{
    // App.xaml.cs imports this namespace; a namespace exists in C# only through a type in it.
    internal static class ImageService
    {
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        /// <summary>Loading at the view's size only saves memory; this stand-in keeps the image as it is.</summary>
        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }
    }
}
