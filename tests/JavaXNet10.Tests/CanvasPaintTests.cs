/*
 * Draws shapes, pictures, text and RGB data into off-screen Images and reads the pixels back
 * through getRGB to check them. The asserts expect pixels nothing drew on to read as opaque white.
 * Every pixel array is indexed row by row, so pixel (x, y) of a 60-wide image is p[y * 60 + x].
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Xunit;
using javax.microedition.lcdui;
using Image = javax.microedition.lcdui.Image;
using Graphics = javax.microedition.lcdui.Graphics;
using Font = javax.microedition.lcdui.Font;

namespace JavaXNet10.Tests
{
	// Drawing through Graphics, Image and Font, read back from an off-screen image. Not at the same
	// time as the Display's tests: libgdiplus's text is not safe on two threads at once.
	[Collection("Screen")]
	public class CanvasPaintTests
	{
		/// <summary>
		/// ARGB values with full alpha, as getRGB returns them; unchecked because 0xFF000000 and up
		/// do not fit in an int.
		/// </summary>
		const int White = unchecked((int)0xFFFFFFFF);
		const int Red = unchecked((int)0xFFFF0000);
		const int Blue = unchecked((int)0xFF0000FF);
		const int Green = unchecked((int)0xFF00FF00);

		// A 2x1 PNG: an opaque green pixel and a transparent one.
		static byte[] Png()
		{
			using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(2, 1, PixelFormat.Format32bppArgb))
			using (MemoryStream s = new MemoryStream())
			{
				b.SetPixel(0, 0, System.Drawing.Color.FromArgb(255, 0, 255, 0));
				b.SetPixel(1, 0, System.Drawing.Color.FromArgb(0, 0, 0, 0));
				b.Save(s, ImageFormat.Png);
				return s.ToArray();
			}
		}

		class ShapesCanvas : Canvas
		{
			public Image Picture = Image.createImage(Png(), 0, Png().Length);

			public override void paint(Graphics g)
			{
				g.setColor(0xFF0000);
				g.fillRect(0, 0, 20, 10);
				g.setColor(0, 0, 255);
				g.drawLine(0, 15, 19, 15);
				// The picture lands at x = 30 on row 0, which is what p[30] and p[31] check.
				// Translating back keeps the line and the text at their own coordinates.
				g.translate(30, 0);
				g.drawImage(Picture, 0, 0, Graphics.TOP | Graphics.LEFT);
				g.translate(-30, 0);
				g.setColor(0);
				g.drawString("Hi", 0, 20, 0);
			}
		}

		static int[] Pixels(Image img)
		{
			int[] rgb = new int[img.getWidth() * img.getHeight()];
			img.getRGB(rgb, 0, img.getWidth(), 0, 0, img.getWidth(), img.getHeight());
			return rgb;
		}

		[Fact]
		public void CanvasPaintsIntoAnImage()
		{
			Image img = Image.createImage(60, 40);
			new ShapesCanvas().paint(img.getGraphics());
			int[] p = Pixels(img);

			Assert.Equal(Red, p[5 * 60 + 5]);
			// (19, 9) is the last column and row inside fillRect(0, 0, 20, 10), and (20, 10) is
			// the first pixel past it.
			Assert.Equal(Red, p[9 * 60 + 19]);
			Assert.Equal(White, p[10 * 60 + 20]);
			Assert.Equal(Blue, p[15 * 60 + 10]);
			Assert.Equal(White, p[16 * 60 + 10]);
			// The picture's opaque pixel covers the image, its transparent one lets it show.
			Assert.Equal(Green, p[30]);
			Assert.Equal(White, p[31]);
			// Any pixel below 0x808080 in its RGB part counts as ink of "Hi". All of it must lie
			// left of the string's width, and more than five such pixels must be found.
			int width = Font.getDefaultFont().stringWidth("Hi"), ink = 0;
			for (int y = 20; y < 20 + Font.getDefaultFont().getHeight(); y++)
				for (int x = 0; x < 60; x++)
					if ((p[y * 60 + x] & 0xFFFFFF) < 0x808080)
					{
						Assert.True(x < width, "text ink at " + x + " beyond its width " + width);
						ink++;
					}
			Assert.True(ink > 5);
		}

		[Fact]
		public void ClipLimitsDrawingOnAnImage()
		{
			Image img = Image.createImage(40, 40);
			Graphics g = img.getGraphics();
			g.translate(2, 2);
			// The clip is given in translated coordinates, so it covers image pixels 5 to 14 on
			// both axes. (5, 5) is red while (4, 4) and (15, y) stay white, and the blue text is
			// cut the same way.
			g.setClip(3, 3, 10, 10);
			g.setColor(0xFF0000);
			g.fillRect(0, 0, 40, 40);
			g.setColor(0x0000FF);
			g.drawString("WWWW", 0, 8, 0);
			int[] p = Pixels(img);

			Assert.Equal(Red, p[5 * 40 + 5]);
			Assert.Equal(White, p[4 * 40 + 4]);
			Assert.Equal(White, p[15 * 40 + 10]);
			Assert.Equal(White, p[10 * 40 + 15]);
			for (int y = 0; y < 40; y++)
				for (int x = 0; x < 40; x++)
					if (x < 5 || y < 5 || x >= 15 || y >= 15)
						Assert.Equal(White, p[y * 40 + x]);

			g.ResetClip();
			// With the clip gone and the colour still blue, the translation puts this square at 32
			// to 33, so (33, 33) is blue.
			g.fillRect(30, 30, 2, 2);
			Assert.Equal(Blue, Pixels(img)[33 * 40 + 33]);
		}

		[Fact]
		public void FillArcFillsOnlyTheSectorOfItsAngles()
		{
			Image img = Image.createImage(40, 40);
			Graphics g = img.getGraphics();
			g.setColor(0xFF0000);
			// from three o'clock a quarter counter-clockwise: the upper right quarter
			g.fillArc(0, 0, 40, 40, 0, 90);
			int[] p = Pixels(img);

			// y grows downward, so (30, 10) lies in the upper right quarter.
			Assert.Equal(Red, p[10 * 40 + 30]);
			Assert.Equal(White, p[10 * 40 + 10]);
			Assert.Equal(White, p[30 * 40 + 10]);
			Assert.Equal(White, p[30 * 40 + 30]);
		}

		[Fact]
		public void RgbDataIsBlendedAndCopied()
		{
			Image img = Image.createImage(10, 10);
			Graphics g = img.getGraphics();
			g.setColor(0xFF0000);
			g.fillRect(0, 0, 10, 10);
			// Opaque blue, half-transparent blue, fully transparent.
			g.drawRGB(new int[] { Blue, 0x7F0000FF, 0 }, 0, 3, 2, 2, 3, 1, true);
			Image part = Image.createImage(img, 2, 2, 3, 1, 0);
			int[] rgb = new int[3];
			part.getRGB(rgb, 0, 3, 0, 0, 3, 1);

			Assert.Equal(Blue, rgb[0]);
			// Blue at alpha 0x7F over red leaves about half of each, so both channels land near
			// 0x7F.
			Assert.InRange(rgb[1] & 0xFF, 0x70, 0x90);
			Assert.InRange((rgb[1] >> 16) & 0xFF, 0x70, 0x90);
			Assert.Equal(Red, rgb[2]);

			Image rgbImage = Image.createRGBImage(new int[] { Green, 0x40123456 }, 2, 1, true);
			rgbImage.getRGB(rgb, 0, 2, 0, 0, 2, 1);
			Assert.Equal(Green, rgb[0]);
			// The alpha is kept: both top bytes are 0x40.
			Assert.Equal(0x40123456 >> 24, rgb[1] >> 24);
		}

		[Fact]
		public void SubstringWidthsAddUpToTheStringWidth()
		{
			Font f = Font.getDefaultFont();
			string s = "Hello, World";
			// 0 to 5 plus 5 to 12 covers all 12 characters of the string.
			Assert.Equal(f.stringWidth(s), f.substringWidth(s, 0, 5) + f.substringWidth(s, 5, 7));
		}
	}
}
