// Stand-in for Rg.Plugins.Popup's animations (IPopupAnimation, ScaleAnimation, MoveAnimationOptions): the
// properties SysaRen's XAML sets. There is no screen to animate, so they are kept and not played.
using Xamarin.Forms;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages.Animations;

namespace Rg.Plugins.Popup.Pages.Animations
{
    public interface IPopupAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}
