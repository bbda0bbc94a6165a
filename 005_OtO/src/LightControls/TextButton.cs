/*
 * Draws the Button's image and then its text through Label.DrawText, so the text follows the same
 * alignment and 5-pixel Near indent as a Label.
 */
using System.Drawing;

namespace OtO.LightControls
{
	/// <summary>
	/// A button with one line of text over its image.
	/// </summary>
	public class TextButton : Button
	{
		private string text;
		private Font font;
		private Color fontColor;
		private StringAlignment hStringAlignment = StringAlignment.Near;

		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		public Font Font
		{
			get { return this.font; }
			set { this.font = value; }
		}

		public Color FontColor
		{
			get { return this.fontColor; }
			set { this.fontColor = value; }
		}

		public StringAlignment HStringAlignment
		{
			get { return this.hStringAlignment; }
			set { this.hStringAlignment = value; }
		}

		public override void Draw(Graphics g, Rectangle ClipRectangle)
		{
			// The image is drawn first so the text lands on top; a null text or font leaves only
			// the image.
			base.Draw(g, ClipRectangle);
			Label.DrawText(g, this.text, this.font, this.fontColor, this.hStringAlignment, this.Position);
		}
	}
}
