// Stand-in of the Windows Phone platform: Silverlight's bitmaps, decoded and encoded for real
// with SkiaSharp.
using System.IO;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal SKBitmap Bitmap;

        public int PixelWidth
        {
            get { return Bitmap == null ? 0 : Bitmap.Width; }
        }

        public int PixelHeight
        {
            get { return Bitmap == null ? 0 : Bitmap.Height; }
        }

        public void SetSource(Stream streamSource)
        {
            Bitmap = SKBitmap.Decode(streamSource);
            if (Bitmap == null)
            {
                throw new ArgumentException("The stream holds no picture that can be decoded.");
            }
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        /// <summary>
        /// Loads the picture file of that path from beside the app.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            // The file is read at once, so a missing file throws here. Silverlight loads the URI
            // in the background and reports a failure through ImageFailed instead.
            using (Stream file = File.OpenRead(Path.Combine(AppContext.BaseDirectory, uriSource.OriginalString.TrimStart('/'))))
            {
                SetSource(file);
            }
        }

        internal Uri UriSource { get; private set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            Bitmap = source.Bitmap.Copy();
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Writes the bitmap as a JPEG scaled to targetWidth x targetHeight at that quality.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            WriteJpeg(bitmap.Bitmap, targetStream, targetWidth, targetHeight, quality);
        }

        internal static void WriteJpeg(SKBitmap bitmap, Stream targetStream, int width, int height, int quality)
        {
            using (SKBitmap scaled = bitmap.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear)))
            using (SKImage image = SKImage.FromBitmap(scaled))
            using (SKData data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                data.SaveTo(targetStream);
            }
        }
    }
}
