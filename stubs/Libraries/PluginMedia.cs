// Stand-in for Plugin.Media (CrossMedia, IMedia, StoreCameraMediaOptions, PhotoSize, MediaFile): the device
// camera. A shot is a plain portrait JPEG (a figure on a light backdrop) written to the cache folder.
// Only the members SysaRen calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Essentials;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Media();
    }

    class Media : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// No camera opens, and of the options only CompressionQuality is used. PhotoSize,
        /// SaveToAlbum and OverlayViewProvider are ignored, and a drawn 480×640 picture always
        /// comes back, where Plugin.Media returns null when the user cancels.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var path = Path.Combine(FileSystem.CacheDirectory, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}.jpg");
            using (var image = new Image<Rgba32>(480, 640, new Rgba32(225, 230, 235)))
            {
                var figure = new Rgba32(90, 70, 60);
                for (int y = 0; y < image.Height; y++)
                    for (int x = 0; x < image.Width; x++)
                    {
                        double hx = (x - 240) / 110.0, hy = (y - 250) / 140.0;
                        double sx = (x - 240) / 220.0, sy = (y - 640) / 200.0;
                        if (hx * hx + hy * hy <= 1 || sx * sx + sy * sy <= 1)
                            image[x, y] = figure;
                    }
                image.SaveAsJpeg(path, new JpegEncoder { Quality = options.CompressionQuality > 0 ? options.CompressionQuality : 100 });
            }
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public enum PhotoSize
    {
        Large
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; }
        public bool SaveToAlbum { get; set; }
        public Func<object> OverlayViewProvider { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        /// <summary>The file stays where the camera wrote it; nothing else is held.</summary>
        public void Dispose()
        {
        }
    }
}
