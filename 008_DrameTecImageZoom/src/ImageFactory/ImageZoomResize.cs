/*
 * Scales a bitmap to a requested width or height while keeping its aspect ratio. It draws the
 * result over a white background, optionally adds watermark text, and returns the encoded image in
 * a new MemoryStream.
 */
using System.Drawing;
using System.IO;

namespace DrameTec.ImageZoom.ImageFactory
{
    internal class ImageZoomResize
    {
        /// <summary>
        /// Width takes precedence and height is used only when width is 0 or less. With neither,
        /// the factor stays 1. For an 800x600 source and width 200, the factor is 0.25 and the
        /// output is 200x150. Sizes are truncated by the int casts. The returned stream is
        /// positioned at its end after Save, so callers must reset Position before reading, and
        /// they own the stream.
        /// </summary>
        internal MemoryStream GetResizedImage(Bitmap imgIn, int width, int height, System.Drawing.Imaging.ImageFormat type)
        {
            double y = imgIn.Height;
            double x = imgIn.Width;
            double factor = 1;
            if (width > 0)
            {
                factor = width / x;
            }
            else if (height > 0)
            {
                factor = height / y;
            }
            Bitmap imgOut = new Bitmap((int) (x*factor), (int) (y*factor));

            // Set new image size
            Graphics g = Graphics.FromImage(imgOut);
            // Fills the canvas with white, so transparent source pixels end up over white.
            g.Clear(Color.White);
            g.DrawImage(imgIn, new Rectangle(0, 0, (int) (factor*x), (int) (factor*y)),
                        new Rectangle(0, 0, (int) x, (int) y), GraphicsUnit.Pixel);
            MemoryStream ms = new MemoryStream();
            imgOut.Save(ms, type);
            g.Dispose();
            imgOut.Dispose();
            return ms;
        }

        /// <summary>
        /// Sizing works exactly as in GetResizedImage.
        /// </summary>
        internal MemoryStream GetResizedImageWithWaterMark(Bitmap imgIn, int width, int height, System.Drawing.Imaging.ImageFormat type, string watermarkText)
        {
            double y = imgIn.Height;
            double x = imgIn.Width;
            double factor = 1;
            if (width > 0)
            {
                factor = width / x;
            }
            else if (height > 0)
            {
                factor = height / y;
            }
            Bitmap imgOut = new Bitmap((int) (x*factor), (int) (y*factor));

            // Set new image size
            Graphics g = Graphics.FromImage(imgOut);
            g.Clear(Color.White);
            g.DrawImage(imgIn, new Rectangle(0, 0, (int) (factor*x), (int) (factor*y)),
                        new Rectangle(0, 0, (int) x, (int) y), GraphicsUnit.Pixel);
            ImageZoomWaterMark w = new ImageZoomWaterMark();
            // The text's top-left corner sits at the image centre, so on a 200x150 output it
            // starts at (100, 75) and is not centred.
            w.AddWaterMark(g, watermarkText, imgOut.Width/2, imgOut.Height/2);
            MemoryStream ms = new MemoryStream();
            imgOut.Save(ms, type);
            g.Dispose();
            imgOut.Dispose();
            return ms;
        }


    }
}
