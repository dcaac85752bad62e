using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaRen.Core.Helpers;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaRen.Droid.Services
{
    public class OpenFileHelper : IOpenFileHelper
    {
        public async Task OpenFileAsync(string filePath, string extension)
        {
            // Read before the try block so the retry can form the provider authority from it.
            var packageNameForFileProvider = DependencyService.Get<IVersionName>().GetPackageName();
            try
            {
                var validateStorage = await PermissionsHelper.CheckPermissionsForStorage();
                if (validateStorage)
                {
                    var file = new Java.IO.File(filePath);
                    var uri = Android.Net.Uri.FromFile(file);
                    await Launcher.OpenAsync(uri.ToString());
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Storage Denied", "Can not access storage on this device, try again.", "OK");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILog>().Log(exception: ex);
                await RetryOpenFileAsync(filePath, packageNameForFileProvider);
            }
        }

        private async Task RetryOpenFileAsync(string filePath, string packageNameForFileProvider)
        {
            try
            {
                var validateStorage = await PermissionsHelper.CheckPermissionsForStorage();
                if (validateStorage)
                {
                    var file = new Java.IO.File(filePath);
                    // The authority is the package name plus ".fileprovider". GetUriForFile throws
                    // if no provider with that authority is declared or if the file lies outside
                    // its configured paths, which leads to the toast below.
                    var uri = FileProvider.GetUriForFile(MainActivity.ContextActivity, packageNameForFileProvider + ".fileprovider", file);
                    var intent = new Intent(Intent.ActionView);
                    var fileName = Android.Net.Uri.FromFile(file).ToString();
                    var fileExtension = MimeTypeMap.GetFileExtensionFromUrl(fileName);
                    var mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileExtension);
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                    // NoHistory keeps the opened viewer's activity out of the history stack once
                    // the user leaves it.
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.NoHistory);
                    intent.SetDataAndType(uri, mimeType);

                    IList<ResolveInfo> resInfoList =
                        MainActivity.ContextActivity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                    // Each app that can handle the intent is granted read and write access to the
                    // content URI directly, on top of the flags carried by the intent.
                    foreach (ResolveInfo resolveInfo in resInfoList)
                    {
                        string packageName = resolveInfo.ActivityInfo.PackageName;
                        MainActivity.ContextActivity.GrantUriPermission(packageName, uri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPrefixUriPermission);
                    }

                    MainActivity.ContextActivity.StartActivity(Intent.CreateChooser(intent, "Choose App"));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Storage Denied", "Can not access storage on this device, try again.", "OK");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILog>().Log(exception: ex);
                Android.Widget.Toast.MakeText(
                        MainActivity.ContextActivity,
                        ResxHelper.GetString("NoPdfAvailable"),
                        Android.Widget.ToastLength.Short).Show();
            }
        }
    }
}
