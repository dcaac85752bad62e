/*
 * Contract reporting the current orientation as landscape, portrait or undefined.
 */
namespace SysaRen.Core.Services.Interfaces
{
    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait
    }

    public interface IDeviceOrientation
    {
        DeviceOrientations GetOrientation();
    }
}
