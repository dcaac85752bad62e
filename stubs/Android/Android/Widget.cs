// Stand-in for Mono.Android's Android.Widget, Android.Text and Android.Graphics namespaces: toasts (printed as
// device output lines), text views, colours and the gradient drawable.
using System;
using Android.Content;
using SysaRen.Stubs;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) => this.text = text;

        /// <summary>
        /// This stub ignores the context and the duration, while Android uses the duration to
        /// choose how long the toast stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => DeviceOutput.Write("[toast] " + text);
    }

    public class TextView : Android.Views.View
    {
        public Android.Text.InputTypes InputType { get; private set; }

        public void SetRawInputType(Android.Text.InputTypes type) => InputType = type;
    }

    public class EditText : TextView
    {
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        TextFlagNoSuggestions = 0x80000,
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) => this.argb = argb;

        public static Color Transparent => new Color(0);

        public int ToArgb() => argb;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public void SetColor(int argb) => Color = argb;
    }
}
