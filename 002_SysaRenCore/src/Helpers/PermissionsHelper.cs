/*
 * Checks permissions through Xamarin.Essentials and requests any that are missing, camera first
 * and then storage read and write. Storage is only asked for once the camera is granted. On iOS 14
 * or later, RequestPermissionAsync starts the request without awaiting it and polls the status
 * every 100 ms until it is no longer Unknown. Elsewhere it awaits the request directly.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaRen.Core.Helpers
{
    public class PermissionsHelper
    {
        public static async Task<bool> CheckPermissionsForCameraAndStorage()
        {
            var cameraStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
           
            // Any status other than Granted, including Denied, Restricted and Unknown, triggers a
            // request.
            if (cameraStatus != PermissionStatus.Granted)
            {
                cameraStatus = await RequestPermissionAsync<Xamarin.Essentials.Permissions.Camera>();
            }

            var result = cameraStatus == PermissionStatus.Granted;
            if (result)
            {
                // If the camera is refused, the method returns false without ever prompting for
                // storage.
                result = await  CheckPermissionsForStorage();
            }

            return result;
        }

        public static async Task<bool> CheckPermissionsForStorage()
        {
            // Both statuses are read before any request, so the write prompt, if needed, follows
            // the read prompt.
            var storageReadStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageRead>();
            var storageWriteStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();

            if (storageReadStatus != PermissionStatus.Granted)
            {
                storageReadStatus = await RequestPermissionAsync<Xamarin.Essentials.Permissions.StorageRead>();
            }

            if (storageWriteStatus != PermissionStatus.Granted)
            {
                storageWriteStatus = await RequestPermissionAsync<Xamarin.Essentials.Permissions.StorageWrite>();
            }

            // Storage counts as available only when read and write are both granted.
            return storageReadStatus == PermissionStatus.Granted && storageWriteStatus == PermissionStatus.Granted;
        }

        public static async Task<PermissionStatus> RequestPermissionAsync<TPermission>()
            where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            if (Device.RuntimePlatform == Device.iOS && DeviceInfo.Version.Major >= 14)
            {
                // The request task is discarded, and the status check below takes over from it.
                _ = Xamarin.Essentials.Permissions.RequestAsync<TPermission>();

                PermissionStatus status;
                // The loop ends only when the status leaves Unknown, for example once the user
                // answers the prompt.
                while ((status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>()) ==
                       PermissionStatus.Unknown)
                    await Task.Delay(100);
                return status;
            }

            return await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
        }
    }
}
