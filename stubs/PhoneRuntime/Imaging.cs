// Stand-in of Silverlight for Windows Phone: bitmaps (System.Windows.Media.Imaging).
// Pictures are decoded with StbImageSharp and saved as JPEG with StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace System.Windows.Media.Imaging
{

    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        /// <summary>The decoded pixels, one ARGB int each.</summary>
        internal int[] Argb { get; set; }

        public void SetSource(Stream streamSource)
        {
            var image = ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            PixelWidth = image.Width;
            PixelHeight = image.Height;
            Argb = new int[image.Width * image.Height];
            for (int i = 0; i < Argb.Length; i++)
            {
                byte[] d = image.Data;
                Argb[i] = (d[i * 4 + 3] << 24) | (d[i * 4] << 16) | (d[i * 4 + 1] << 8) | d[i * 4 + 2];
            }
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        /// <summary>
        /// Only the URI is stored here, so PixelWidth and PixelHeight stay 0 and Argb stays null.
        /// In Silverlight, a BitmapImage given a UriSource loads and decodes that image.
        /// </summary>
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            Argb = source.Argb == null ? new int[PixelWidth * PixelHeight] : (int[])source.Argb.Clone();
        }

        public int[] Pixels { get { return Argb; } }
    }

    public static class Extensions
    {
        /// <summary>Writes the bitmap's pixels as a JPEG of the given quality.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var rgb = new byte[bitmap.PixelWidth * bitmap.PixelHeight * 3];
            for (int i = 0; i < bitmap.Pixels.Length; i++)
            {
                int p = bitmap.Pixels[i];
                rgb[i * 3] = (byte)(p >> 16);
                rgb[i * 3 + 1] = (byte)(p >> 8);
                rgb[i * 3 + 2] = (byte)p;
            }
            // targetWidth, targetHeight and orientation are ignored here, so the JPEG keeps the
            // bitmap's own size. The phone's SaveJpeg scales the picture to the target width and
            // height.
            new ImageWriter().WriteJpg(rgb, bitmap.PixelWidth, bitmap.PixelHeight, StbImageWriteSharp.ColorComponents.RedGreenBlue, targetStream, quality);
        }
    }
}
