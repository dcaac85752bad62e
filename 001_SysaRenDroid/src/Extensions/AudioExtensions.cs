/*
 * Wraps MediaRecorder.Stop and Reset so that a failure is logged to the ILog service resolved
 * through DependencyService and returned as false instead of thrown. AudioRecorder.StopRecording
 * calls both in turn and ignores the results.
 */
using System;
using Android.Media;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Forms;

namespace SysaRen.Droid.Extensions
{
    public static class AudioExtensions
    {
        public static bool TryStop(this MediaRecorder audioRecorder)
        {
            try
            {
                audioRecorder.Stop();
                return true;
            }
            catch(Exception ex)
            {
                // Logging and returning false lets StopRecording still run the Reset that follows.
                DependencyService.Get<ILog>().Log(exception: ex);
                return false;
            }
        }

        public static bool TryReset(this MediaRecorder audioRecorder)
        {
            try
            {
                audioRecorder.Reset();
                return true;
            }
            catch(Exception ex)
            {
                DependencyService.Get<ILog>().Log(exception: ex);
                return false;
            }
        }
    }
}
