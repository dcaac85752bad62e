/*
 * Contract for recording and playing back audio, reading the result as bytes and a duration, and
 * deleting the file.
 */
using SysaRen.Core.Entities;

namespace SysaRen.Core.Services.Interfaces
{
    public interface IAudioRecorder
    {
        bool StartRecording();
        void StopRecording();

        void PlayRecording();
        void PausePlaying();

        byte[] GetByteArrayFromMp3(); 
        double GetDurationTime();

        void DeleteFile();

        bool IsPlayerReset();
    }
}
