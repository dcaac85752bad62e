// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init and [ExportRenderer]: sets Forms up on the headless
// device the way the Android platform does (platform services, device info, idiom, renderers, dependencies).
using System;
using Android.Content;
using Android.OS;
using SysaRen.Stubs.Android;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(SystemResourcesProvider))]

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(DeviceState.IsTablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
