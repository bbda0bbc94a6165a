using System.Drawing;
using System.Windows.Forms;
using OtO.Events;

namespace OtO.LightControls
{
	/// <summary>
	/// An image button. It is pressed by a mouse down inside it, and a mouse up inside it while
	/// pressed raises ShortClick, however far the mouse moved in between.
	/// </summary>
	public class Button : LightControl
	{
		private Image imgbtnBackground;
		private Image imgbtnPressed;
		private bool selected = false;
		private bool pressed = false;

		protected int MouseDownY;

		public event ShortClickEventHandler ShortClick;

		/// <summary>
		/// Setting the image also sets Width and Height to its size.
		/// </summary>
		public Image imgBtnBackground
		{
			get { return this.imgbtnBackground; }
			set
			{
				this.imgbtnBackground = value;
				this.Width = value.Width;
				this.Height = value.Height;
			}
		}

		public Image imgBtnPressed
		{
			get { return this.imgbtnPressed; }
			set { this.imgbtnPressed = value; }
		}

		/// <summary>
		/// A selected button is drawn pressed until it is deselected.
		/// </summary>
		public bool Selected
		{
			get { return this.selected; }
			set { this.selected = value; }
		}

		public override void Draw(Graphics g, Rectangle ClipRectangle)
		{
			Image img = this.imgbtnBackground;
			if ((this.pressed || this.selected) && this.imgbtnPressed != null)
				img = this.imgbtnPressed;
			if (img != null)
				g.DrawImage(img, this.Position);
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (this.Position.Contains(e.X, e.Y))
			{
				this.pressed = true;
				this.MouseDownY = e.Y;
				this.Invalidate();
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (!this.pressed)
				return;
			this.pressed = false;
			this.Invalidate();
			if (this.Position.Contains(e.X, e.Y) && ShortClick != null)
				ShortClick(this, new ShortClickEventArgs(e.X, e.Y, e.Y - this.MouseDownY, this.Name));
		}
	}
}
