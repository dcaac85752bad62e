// Stand-in for Mono.Android's Android.Media namespace: a microphone recorder and a player with no sound. The
// recorder writes its output file as an MPEG-4 audio container whose movie header holds the recorded length (the
// time between Start and Stop); the player reads that length and plays by the clock, its completion coming from
// the main looper.
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using SysaRen.Stubs.Android;

namespace Android.Media
{
    public enum AudioSource
    {
        Mic = 1,
    }

    public enum OutputFormat
    {
        Mpeg4 = 2,
    }

    public enum AudioEncoder
    {
        Aac = 3,
    }

    public class MediaRecorder : Java.Lang.Object
    {
        string outputFile;
        bool prepared;
        Stopwatch recording;

        public void SetAudioSource(AudioSource audioSource) { }
        public void SetOutputFormat(OutputFormat outputFormat) { }
        public void SetAudioEncoder(AudioEncoder audioEncoder) { }
        public void SetAudioEncodingBitRate(int bitRate) { }
        public void SetAudioSamplingRate(int samplingRate) { }
        public void SetOutputFile(string path) => outputFile = path;

        /// <summary>Opens (creates) the output file.</summary>
        public void Prepare()
        {
            if (outputFile == null) throw new InvalidOperationException("prepare failed: no output file");
            using (new FileStream(outputFile, FileMode.OpenOrCreate)) { }
            prepared = true;
        }

        public void Start()
        {
            if (!prepared) throw new InvalidOperationException("start called in an invalid state");
            recording = Stopwatch.StartNew();
        }

        /// <summary>Ends the recording and writes the file; throws when nothing is being recorded, as Android does.</summary>
        public void Stop()
        {
            if (recording == null) throw new InvalidOperationException("stop called in an invalid state");
            File.WriteAllBytes(outputFile, Mpeg4Audio.Write((int)recording.ElapsedMilliseconds));
            Reset();
        }

        public void Reset()
        {
            outputFile = null;
            prepared = false;
            recording = null;
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        string source;
        int duration;
        bool prepared;
        bool playing;
        int position;
        long startedAt;
        int playCount;

        public event EventHandler Completion;

        public bool IsPlaying => playing;

        /// <summary>Playback position in milliseconds.</summary>
        public int CurrentPosition => playing ? (int)Math.Min(duration, position + clock.ElapsedMilliseconds - startedAt) : position;

        public void SetDataSource(string path)
        {
            if (!File.Exists(path)) throw new IOException("setDataSource failed: " + path);
            source = path;
        }

        /// <summary>Reads the length from the file's MPEG-4 movie header.</summary>
        public void Prepare()
        {
            if (source == null) throw new InvalidOperationException("prepare called in an invalid state");
            duration = Mpeg4Audio.ReadDuration(File.ReadAllBytes(source)) ?? throw new IOException("Prepare failed.: status=0x1");
            position = 0;
            prepared = true;
        }

        public void Start()
        {
            if (!prepared) throw new InvalidOperationException("start called in an invalid state");
            if (playing) return;
            if (position >= duration) position = 0;
            playing = true;
            startedAt = clock.ElapsedMilliseconds;
            var play = ++playCount;
            MainLooper.StartTimer(TimeSpan.FromMilliseconds(duration - position), () =>
            {
                if (play == playCount) Complete();
                return false;
            });
        }

        public void Pause()
        {
            if (!playing) return;
            position = CurrentPosition;
            playing = false;
            playCount++;
        }

        /// <summary>Stops playback; the player must be prepared again before it starts.</summary>
        public void Stop()
        {
            Pause();
            prepared = false;
        }

        public void Reset()
        {
            Pause();
            source = null;
            prepared = false;
            duration = 0;
            position = 0;
        }

        void Complete()
        {
            playing = false;
            position = duration;
            Completion?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>An MPEG-4 audio file with no samples: its 'ftyp' box, then a 'moov' box holding only the movie header.</summary>
    static class Mpeg4Audio
    {
        public static byte[] Write(int milliseconds)
        {
            var file = new byte[28 + 8 + 108];
            var span = file.AsSpan();
            Box(span, 28, "ftyp");
            Ascii(span.Slice(8), "M4A ");
            Ascii(span.Slice(16), "M4A mp42isom");
            Box(span.Slice(28), 8 + 108, "moov");
            var mvhd = span.Slice(36);
            Box(mvhd, 108, "mvhd");
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(20), 1000); // time scale: milliseconds
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(24), milliseconds);
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(28), 0x00010000); // rate 1.0
            BinaryPrimitives.WriteInt16BigEndian(mvhd.Slice(32), 0x0100); // volume 1.0
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(44), 0x00010000); // unity matrix
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(60), 0x00010000);
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(76), 0x40000000);
            BinaryPrimitives.WriteInt32BigEndian(mvhd.Slice(104), 1); // next track id
            return file;
        }

        /// <summary>The length in milliseconds from the movie header (version 0), or null when the file has none.</summary>
        public static int? ReadDuration(byte[] file)
        {
            var span = file.AsSpan();
            for (int at = 0; at + 8 <= span.Length;)
            {
                var size = BinaryPrimitives.ReadInt32BigEndian(span.Slice(at));
                if (size < 8 || at + size > span.Length) return null;
                var type = System.Text.Encoding.ASCII.GetString(span.Slice(at + 4, 4));
                if (type == "moov") { span = span.Slice(at + 8, size - 8); at = 0; continue; }
                if (type == "mvhd" && size >= 32)
                {
                    var scale = BinaryPrimitives.ReadInt32BigEndian(span.Slice(at + 20));
                    var length = BinaryPrimitives.ReadUInt32BigEndian(span.Slice(at + 24));
                    return scale > 0 ? (int)(length * 1000L / scale) : (int?)null;
                }
                at += size;
            }
            return null;
        }

        static void Box(Span<byte> at, int size, string type)
        {
            BinaryPrimitives.WriteInt32BigEndian(at, size);
            Ascii(at.Slice(4), type);
        }

        static void Ascii(Span<byte> at, string text) => System.Text.Encoding.ASCII.GetBytes(text, at);
    }
}
