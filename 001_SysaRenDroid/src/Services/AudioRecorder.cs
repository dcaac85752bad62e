/*
 * Records microphone audio to a fixed recorded.m4a file in the app's internal files directory,
 * using one MediaRecorder and one MediaPlayer created in the constructor. StopRecording ends the
 * recording and immediately loads that file into the player, so PlayRecording needs a stopped
 * recording first. Completing playback resets the player and reloads the file, so it can be
 * replayed from the start. GetByteArrayFromMp3 and DeleteFile both remove the file.
 */
using Android.Media;
using System;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Droid.Extensions;
using Path = System.IO.Path;

namespace SysaRen.Droid.Services
{
    class AudioRecorder : IAudioRecorder
    {
        readonly MediaRecorder _recorder;
        readonly string _path = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "recorded.m4a");
        readonly MediaPlayer _player;

        /// <summary>
        /// Returns the recorded bytes and deletes the file, so a second call yields null until
        /// another recording is made.
        /// </summary>
        public byte[] GetByteArrayFromMp3()
        {
            byte[] bytes = null;

            if (System.IO.File.Exists(_path))
            {
                bytes = System.IO.File.ReadAllBytes(_path);
                System.IO.File.Delete(_path);
            }

            return bytes;
        }

        public AudioRecorder()
        {
            _recorder = new MediaRecorder();
            _player = new MediaPlayer();

            _player.Completion += (sender, e) =>
            {
                _player.Reset();
            };
        }
        public bool StartRecording()
        {
            // Android requires this order: the source, then the output format, then the encoder
            // and its settings, then the output file, Prepare and Start. The Reset in
            // StopRecording returns the recorder to a state where it can be configured again.
            _recorder.SetAudioSource(AudioSource.Mic);
            _recorder.SetOutputFormat(OutputFormat.Mpeg4);
            _recorder.SetAudioEncoder(AudioEncoder.Aac);
            _recorder.SetAudioEncodingBitRate(56000);
            _recorder.SetAudioEncodingBitRate(56000);
            _recorder.SetAudioSamplingRate(44100);
            _recorder.SetOutputFile(_path);
            _recorder.Prepare();
            _recorder.Start();
            return true;
        }
        public void StopRecording()
        {            
            _recorder.TryStop();
            _recorder.TryReset();
            ResetThePlayer();
        }

        private void ResetThePlayer()
        {
            if (_player.IsPlaying)
            {
                _player.Stop();
            }
            // Removes the handler added in PlayRecording, so one is attached at a time.
            _player.Completion -= OnPlayerCompletion;
            _player.Reset();
            _player.SetDataSource(_path);
            _player.Prepare();
        }

        public void PlayRecording()
        {
            // A position above 1 ms while not playing means playback was paused, so it resumes
            // without adding another completion handler.
            if (!_player.IsPlaying && _player.CurrentPosition > 1)
                _player.Start();
            else
            {
                // A fresh start adds the completion handler that ResetThePlayer removes.
                _player.Completion += OnPlayerCompletion;
                _player.Start();
            }

        }

        private void OnPlayerCompletion(object sender, EventArgs args) => ResetThePlayer();

        public bool IsPlayerReset()
        {
            return _player.CurrentPosition == 0;
        }

        public void PausePlaying()
        {
            _player.Pause();
        }

        /// <summary>
        /// Returns the current playback position in seconds; for example, 2500 ms gives 2.5.
        /// </summary>
        public double GetDurationTime()
        {
            return TimeSpan.FromMilliseconds(_player.CurrentPosition).TotalSeconds;
        }

        public void DeleteFile()
        {
            if (System.IO.File.Exists(_path))
            {
                System.IO.File.Delete(_path);
            }
        }
    }
}
