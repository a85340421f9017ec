/*
 * The picture of a captcha text: the background filled with the back brush, random background
 * dots, each character drawn with the text brush at a random tilt and height (more with a higher
 * font warp), then random lines across it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obout.Ajax.UI.Captcha
{
	public class InnerCaptchaImage : IDisposable
	{
		private readonly Random _random = new Random();

		public InnerCaptchaImage(string text, int width, int height, string fontFamily, Color foreColor, Color backColor, Color brushFillerColor,
			BrushType textBrush, BrushType backBrush, NoiseLevel lineNoise, NoiseLevel backgroundNoise, NoiseLevel fontWarp)
		{
			Image = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(Image))
			using (Brush back = MakeBrush(backBrush, backColor, brushFillerColor))
			using (Brush fore = MakeBrush(textBrush, foreColor, brushFillerColor))
			using (Brush dots = new SolidBrush(brushFillerColor))
			using (Pen line = new Pen(foreColor, 1))
			using (Font font = new Font(fontFamily, height * 0.6f, FontStyle.Bold, GraphicsUnit.Pixel))
			using (StringFormat centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.FillRectangle(back, 0, 0, width, height);
				for (int i = 0; i < width * height * (int)backgroundNoise / 100; i++)
					g.FillEllipse(dots, _random.Next(width), _random.Next(height), 2, 2);

				float step = (float)width / (text.Length + 1);
				int warp = (int)fontWarp;
				for (int i = 0; i < text.Length; i++)
				{
					GraphicsState state = g.Save();
					g.TranslateTransform(step * (i + 1), height / 2f + _random.Next(-warp, warp + 1) * height / 12f);
					g.RotateTransform(_random.Next(-10, 11) * warp);
					g.DrawString(text[i].ToString(), font, fore, 0, 0, centered);
					g.Restore(state);
				}

				for (int i = 0; i < 2 * (int)lineNoise; i++)
					g.DrawLine(line, _random.Next(width), _random.Next(height), _random.Next(width), _random.Next(height));
			}
		}

		public Bitmap Image { get; private set; }

		// Solid: the colour; otherwise the filler's hatch over the colour
		static Brush MakeBrush(BrushType type, Color color, Color filler)
		{
			switch (type)
			{
				case BrushType.Confetti: return new HatchBrush(HatchStyle.LargeConfetti, filler, color);
				case BrushType.Vertical: return new HatchBrush(HatchStyle.Vertical, filler, color);
				case BrushType.Horizontal: return new HatchBrush(HatchStyle.Horizontal, filler, color);
				default: return new SolidBrush(color);
			}
		}

		public void Dispose()
		{
			Image.Dispose();
		}
	}
}
