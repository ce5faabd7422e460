// Stand-in for SignaturePad.Forms (the package is not served): the signature pad. The phone's
// finger adds strokes with AddStroke; GetImageStreamAsync draws them into a PNG with SkiaSharp.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat
    {
        Png,
        Jpeg
    }

    public class SignaturePadView : ContentView
    {
        readonly List<List<Point>> trazos = new List<List<Point>>();

        /// <summary>
        /// These are plain properties here, so they cannot be targets of data bindings; in
        /// SignaturePad.Forms they are bindable properties.
        /// </summary>
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; } = 2;
        public string CaptionText { get; set; }
        public Color CaptionTextColor { get; set; }
        public double CaptionFontSize { get; set; }
        public string PromptText { get; set; }
        public Color PromptTextColor { get; set; }
        public double PromptFontSize { get; set; }

        public void AddStroke(IEnumerable<Point> puntos)
        {
            trazos.Add(puntos.ToList());
        }

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, Color strokeColor, Color fillColor)
        {
            var todos = trazos.SelectMany(t => t).ToList();
            int ancho = todos.Count == 0 ? 10 : (int)todos.Max(p => p.X) + 10;
            int alto = todos.Count == 0 ? 10 : (int)todos.Max(p => p.Y) + 10;
            using (var bitmap = new SKBitmap(ancho, alto))
            using (var lienzo = new SKCanvas(bitmap))
            using (var pincel = new SKPaint { Color = Skia(strokeColor), StrokeWidth = StrokeWidth, Style = SKPaintStyle.Stroke, IsAntialias = true, StrokeCap = SKStrokeCap.Round })
            {
                lienzo.Clear(Skia(fillColor));
                foreach (var trazo in trazos)
                {
                    if (trazo.Count == 1)
                        lienzo.DrawPoint((float)trazo[0].X, (float)trazo[0].Y, pincel);
                    for (int i = 1; i < trazo.Count; i++)
                        lienzo.DrawLine((float)trazo[i - 1].X, (float)trazo[i - 1].Y, (float)trazo[i].X, (float)trazo[i].Y, pincel);
                }
                var formato = format == SignatureImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
                Stream imagen = new MemoryStream(SKImage.FromBitmap(bitmap).Encode(formato, 100).ToArray());
                return Task.FromResult(imagen);
            }
        }

        static SKColor Skia(Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}
