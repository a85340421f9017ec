/*
 * Draws semi-transparent bold text onto images. One path draws onto a Graphics the caller already
 * holds. The other copies the bitmap in Image onto a new bitmap and writes the stored text there.
 */
using System.Drawing;

namespace DrameTec.ImageZoom.ImageFactory
{
    internal class ImageZoomWaterMark
    {
        private Bitmap _bmp;
        private Color _color;
        private Font _font;
        private Brush _brush;
        private string _text;
        private Graphics _canvas;

        public ImageZoomWaterMark(Bitmap _image, string text)
        {
            Image = _image;
            // An alpha of 127 out of 255 makes the text about half opaque.
            _color = Color.FromArgb(127, Color.WhiteSmoke);
            _font = new Font("verdana", 14, FontStyle.Bold);
            _brush = new SolidBrush(_color);
            _text = text;
        }        
        /// <summary>
        /// Leaves Image and the text unset, so only AddWaterMark, which takes both the canvas and
        /// the text, has what it needs.
        /// </summary>
        public ImageZoomWaterMark()
        {
            _color = Color.FromArgb(127, Color.WhiteSmoke);
            _font = new Font("verdana", 14, FontStyle.Bold);
            _brush = new SolidBrush(_color); 
        }

        public Bitmap Image
        {
            get { return _bmp; }
            set { _bmp = value; }
        }

        public Graphics Canvas
        {
            get { return _canvas; }
            set { _canvas = value; }
        }

        internal void AddWatermark()
        {
            int transparency;
            string wmtransparency = "1";
            switch (wmtransparency)
            {
                case "100%":
                    transparency = 255;
                    break;
                case "75%":
                    transparency = 191;
                    break;
                case "50%":
                    transparency = 127;
                    break;
                case "25%":
                    transparency = 64;
                    break;
                case "10%":
                    transparency = 25;
                    break;
                default:
                    transparency = 127;
                    break;
            }
            if (transparency == 225) transparency = 1;
            Graphics gr;
            try
            {
                gr = Graphics.FromImage(Image);
            }
            catch(System.Exception e)
            {
                throw ;
            }
            // Drawing goes onto a new bitmap of the same size, and Image is then replaced by it,
            // so callers read the watermarked result from Image afterwards.
            Bitmap output = new Bitmap(Image.Width, Image.Height);
            gr.Dispose();
            gr = Graphics.FromImage(output);
            gr.DrawImage(Image, new Rectangle(0, 0, Image.Width, Image.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel);
            Image = output;
            int width = Image.Width/2;
            int height = Image.Height/2;
            // The text starts at the image centre rather than being centred on it.
            gr.DrawString(_text, _font, _brush, width, height);
            gr.Dispose();
        }

        /// <summary>
        /// Draws on the caller's canvas at the given top-left position. The caller keeps ownership
        /// of the canvas and disposes it.
        /// </summary>
        internal void AddWaterMark(Graphics canvas, string text, int xPos, int yPos)
        {
            canvas.DrawString(text, _font, _brush, xPos, yPos);
        }
    }
}
