// Stand-in for Controls.ImageCropper (ImageCropper, CropSettings): instead of the user framing the crop on
// screen, the picture is cropped about its centre to the AspectRatioX:AspectRatioY frame and written to a new
// file beside it. Only the members SysaRen calls.
using System;
using System.IO;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;

namespace Controls.ImageCropper
{
    public class CropSettings
    {
        public enum CropShapeType
        {
            Rectangle
        }

        public CropShapeType CropShape { get; set; }
        public int AspectRatioX { get; set; }
        public int AspectRatioY { get; set; }
    }

    public class ImageCropper
    {
        public static ImageCropper Current { get; } = new ImageCropper();

        /// <summary>Returns the path of the cropped picture.</summary>
        public Task<string> Crop(CropSettings settings, string imageFile) => Task.Run(() =>
        {
            var croppedFile = Path.Combine(Path.GetDirectoryName(imageFile), Path.GetFileNameWithoutExtension(imageFile) + "_crop.jpg");
            using (var image = Image.Load(imageFile))
            {
                int width = image.Width, height = image.Height;
                if ((long)width * settings.AspectRatioY > (long)height * settings.AspectRatioX)
                    width = (int)((long)height * settings.AspectRatioX / settings.AspectRatioY);
                else
                    height = (int)((long)width * settings.AspectRatioY / settings.AspectRatioX);
                image.Mutate(i => i.Crop(new Rectangle((image.Width - width) / 2, (image.Height - height) / 2, width, height)));
                image.SaveAsJpeg(croppedFile);
            }
            return croppedFile;
        });
    }
}
