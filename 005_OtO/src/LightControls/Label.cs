using System.Drawing;

namespace OtO.LightControls
{
	/// <summary>
	/// One line of text drawn in Position, aligned by HStringAlignment and centred vertically.
	/// The text is neither wrapped nor clipped to Position.
	/// </summary>
	public class Label : LightControl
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
			DrawText(g, this.text, this.font, this.fontColor, this.hStringAlignment, this.Position);
		}

		/// <summary>
		/// Shared with TextButton. Near text is indented by 5 pixels.
		/// </summary>
		internal static void DrawText(Graphics g, string text, Font font, Color color, StringAlignment align, Rectangle r)
		{
			if (text == null || text.Length == 0 || font == null)
				return;
			StringFormat sf = new StringFormat(StringFormatFlags.NoClip | StringFormatFlags.NoWrap);
			sf.Alignment = align;
			sf.LineAlignment = StringAlignment.Center;
			if (align == StringAlignment.Near)
				r = new Rectangle(r.X + 5, r.Y, r.Width - 5, r.Height);
			using (SolidBrush b = new SolidBrush(color))
				g.DrawString(text, font, b, r, sf);
		}
	}
}
