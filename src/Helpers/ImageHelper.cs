/*
 * Converts WPF bitmaps to JPEG-encoded byte arrays and decodes such arrays back into frozen
 * bitmaps.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace TournamentMaker.Helpers
{
    internal class ImageHelper
    {
        internal static byte[] ImageToByte(BitmapSource bitmapSource)
        {
            // A null bitmap yields an empty array rather than null.
            byte[] bytes = new byte[0];

            if (bitmapSource != null)
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.QualityLevel = 100;
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    bytes = ms.ToArray();
                    ms.Close();
                }
            }

            return bytes;
        }

        internal static BitmapSource ByteToImage(byte[] imageData)
        {
            using (MemoryStream ms = new MemoryStream(imageData))
            {
                // This decodes only JPEG data. OnLoad reads every pixel before the stream is
                // disposed, and Freeze makes the bitmap read-only so other threads can use it.
                var decoder = new JpegBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                BitmapSource bitmapSource = decoder.Frames[0];

                bitmapSource.Freeze();
                return bitmapSource;
            }
        }
    }
}
