/*
 * Classifies the default display's current rotation: 90 or 270 degrees is reported as Landscape,
 * and 0 or 180 degrees as Portrait.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Droid.Services
{
    public class DeviceOrientation : IDeviceOrientation
    {
        public DeviceOrientations GetOrientation()
        {
            // The window service comes back as a Java object, so JavaCast is needed to reach it as
            // IWindowManager.
            var windowManager = Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

            var rotation = windowManager.DefaultDisplay.Rotation;
            var isLandscape = rotation == SurfaceOrientation.Rotation90 ||
                rotation == SurfaceOrientation.Rotation270;

            if (!isLandscape)
            {
                return DeviceOrientations.Portrait;
            }

            return DeviceOrientations.Landscape;
        }
    }
}
