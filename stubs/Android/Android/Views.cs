// Stand-in for Mono.Android's Android.Views and Android.Views.InputMethods namespaces: the window and its
// flags, views, the window manager's display rotation, the input method manager.
using System;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using SysaRen.Stubs.Android;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
    }

    public class Window : Java.Lang.Object
    {
        WindowManagerFlags flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => this.flags = (this.flags & ~mask) | (flags & mask);
        public void ClearFlags(WindowManagerFlags flags) => this.flags &= ~flags;
    }

    public class View : Java.Lang.Object
    {
        /// <summary>A view of a headless window is attached to no window, so it has no token.</summary>
        public IBinder WindowToken => null;

        public Drawable Background { get; private set; }

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => DeviceState.IsLandscape ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>The headless device shows no soft keyboard, so there is none to hide.</summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
