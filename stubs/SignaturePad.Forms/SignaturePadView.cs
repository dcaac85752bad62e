// Stand-in for SignaturePad.Forms' SignaturePadView and SignatureImageFormat: a view that keeps the strokes
// drawn on it and renders them into a PNG. Only the members SysaRen calls, plus AddStroke and Strokes for the
// device stand-in (which draws with a finger there).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Point = Xamarin.Forms.Point;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat
    {
        Png
    }

    public class SignaturePadView : View
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(SignaturePadView), 2f);
        public static readonly BindableProperty SignatureLineColorProperty = BindableProperty.Create(nameof(SignatureLineColor), typeof(Color), typeof(SignaturePadView));
        public static readonly BindableProperty SignatureLineWidthProperty = BindableProperty.Create(nameof(SignatureLineWidth), typeof(float), typeof(SignaturePadView));
        public static readonly BindableProperty SignatureLineSpacingProperty = BindableProperty.Create(nameof(SignatureLineSpacing), typeof(float), typeof(SignaturePadView));
        public static readonly BindableProperty CaptionTextProperty = BindableProperty.Create(nameof(CaptionText), typeof(string), typeof(SignaturePadView));
        public static readonly BindableProperty PromptTextProperty = BindableProperty.Create(nameof(PromptText), typeof(string), typeof(SignaturePadView));
        public static readonly BindableProperty ClearTextProperty = BindableProperty.Create(nameof(ClearText), typeof(string), typeof(SignaturePadView));

        readonly List<Point[]> _strokes = new List<Point[]>();

        public event EventHandler StrokeCompleted;

        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
        public Color SignatureLineColor { get => (Color)GetValue(SignatureLineColorProperty); set => SetValue(SignatureLineColorProperty, value); }
        public float SignatureLineWidth { get => (float)GetValue(SignatureLineWidthProperty); set => SetValue(SignatureLineWidthProperty, value); }
        public float SignatureLineSpacing { get => (float)GetValue(SignatureLineSpacingProperty); set => SetValue(SignatureLineSpacingProperty, value); }
        public string CaptionText { get => (string)GetValue(CaptionTextProperty); set => SetValue(CaptionTextProperty, value); }
        public string PromptText { get => (string)GetValue(PromptTextProperty); set => SetValue(PromptTextProperty, value); }
        public string ClearText { get => (string)GetValue(ClearTextProperty); set => SetValue(ClearTextProperty, value); }

        public IReadOnlyList<Point[]> Strokes => _strokes.AsReadOnly();

        public bool IsBlank => _strokes.Count == 0;

        public void Clear() => _strokes.Clear();

        /// <summary>Hook for the device stand-in: one finger stroke, from touch down to touch up.</summary>
        public void AddStroke(IEnumerable<Point> points)
        {
            _strokes.Add(points.ToArray());
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The strokes, cropped to their bounds, drawn in StrokeColor over the background colour.</summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format)
        {
            if (IsBlank)
                return Task.FromResult<Stream>(null);

            var points = _strokes.SelectMany(s => s).ToList();
            int pad = (int)Math.Ceiling(StrokeWidth) + 1;
            double left = points.Min(p => p.X) - pad, top = points.Min(p => p.Y) - pad;
            int width = (int)Math.Ceiling(points.Max(p => p.X) - left) + pad + 1;
            int height = (int)Math.Ceiling(points.Max(p => p.Y) - top) + pad + 1;

            var stream = new MemoryStream();
            using (var image = new Image<Rgba32>(width, height, ToPixel(BackgroundColor.IsDefault ? Color.Transparent : BackgroundColor)))
            {
                var ink = ToPixel(StrokeColor);
                double radius = Math.Max(StrokeWidth, 1f) / 2;
                foreach (var stroke in _strokes)
                    for (int i = 0; i < stroke.Length; i++)
                    {
                        var a = stroke[i];
                        var b = stroke[Math.Min(i + 1, stroke.Length - 1)];
                        int steps = (int)Math.Ceiling(Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y))) + 1;
                        for (int s = 0; s <= steps; s++)
                            Dot(image, a.X + (b.X - a.X) * s / steps - left, a.Y + (b.Y - a.Y) * s / steps - top, radius, ink);
                    }
                // The format argument is never read, so every image comes out as PNG.
                // SignaturePad's own SignatureImageFormat also offers Jpeg, which the enum here
                // lacks.
                image.SaveAsPng(stream);
            }
            stream.Position = 0;
            return Task.FromResult<Stream>(stream);
        }

        static void Dot(Image<Rgba32> image, double cx, double cy, double radius, Rgba32 ink)
        {
            for (int y = (int)Math.Floor(cy - radius); y <= (int)Math.Ceiling(cy + radius); y++)
                for (int x = (int)Math.Floor(cx - radius); x <= (int)Math.Ceiling(cx + radius); x++)
                    if (x >= 0 && y >= 0 && x < image.Width && y < image.Height
                        && (x - cx) * (x - cx) + (y - cy) * (y - cy) <= radius * radius + 0.25)
                        image[x, y] = ink;
        }

        static Rgba32 ToPixel(Color c) => new Rgba32((float)c.R, (float)c.G, (float)c.B, (float)c.A);
    }
}
