using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OtO.LightControls
{
	/// <summary>
	/// A panel drawn over its background image, holding light controls in the order they were
	/// added. It keeps a screenshot of itself the size of the parent's client area, with the
	/// container at its own position, for the screen transitions.
	/// </summary>
	public class Container : LightControl
	{
		protected Image imgBackground;
		protected Graphics grScreenShot;

		private Image imgscreenShot;
		private bool focus = false;
		private List<LightControl> Controls = new List<LightControl>();

		public Container(Image imgBackground)
		{
			this.imgBackground = imgBackground;
			this.Width = imgBackground.Width;
			this.Height = imgBackground.Height;
		}

		public bool Focus
		{
			get { return this.focus; }
			set { this.focus = value; }
		}

		/// <summary>
		/// Setting the parent makes a new screenshot bitmap the size of its client area.
		/// </summary>
		public override Control Parent
		{
			get { return base.Parent; }
			set
			{
				base.Parent = value;
				this.imgscreenShot = new Bitmap(value.ClientSize.Width, value.ClientSize.Height);
				this.grScreenShot = Graphics.FromImage(this.imgscreenShot);
			}
		}

		/// <summary>
		/// The screenshot is drawn again on each read, so it is always current.
		/// </summary>
		public Image imgScreenShot
		{
			get
			{
				this.Draw();
				return this.imgscreenShot;
			}
		}

		/// <summary>
		/// A child without a parent takes the container's.
		/// </summary>
		public void add(LightControl c)
		{
			if (c.Parent == null)
				c.Parent = this.Parent;
			this.Controls.Add(c);
		}

		/// <summary>
		/// The clip left by an earlier drawing is dropped first. The background is drawn from its
		/// top left corner into Position, then every visible child in the order added.
		/// </summary>
		public override void Draw(Graphics g, Rectangle ClipRectangle)
		{
			g.ResetClip();
			g.DrawImage(this.imgBackground, this.Position, new Rectangle(0, 0, this.Width, this.Height), GraphicsUnit.Pixel);
			foreach (LightControl c in this.Controls)
				if (c.Visible)
					c.Draw(g, ClipRectangle);
		}

		/* Draw a screenshot */
		public virtual void Draw()
		{
			Draw(this.grScreenShot, new Rectangle(0, 0, this.imgscreenShot.Width, this.imgscreenShot.Height));
		}

		/// <summary>
		/// Mouse events go to every visible child, each of which tests the point itself. A child
		/// shown or hidden by a handler during the loop is taken as it is when its turn comes.
		/// </summary>
		public override void OnMouseDown(MouseEventArgs e)
		{
			foreach (LightControl c in this.Controls.ToArray())
				if (c.Visible)
					c.OnMouseDown(e);
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			foreach (LightControl c in this.Controls.ToArray())
				if (c.Visible)
					c.OnMouseMove(e);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			foreach (LightControl c in this.Controls.ToArray())
				if (c.Visible)
					c.OnMouseUp(e);
		}

		/// <summary>
		/// Clears Selected on every button.
		/// </summary>
		public void ResetSelected()
		{
			foreach (LightControl c in this.Controls)
				if (c is Button)
					((Button)c).Selected = false;
		}

		/// <summary>
		/// The Name of the first selected button, or null when none is selected.
		/// </summary>
		public string ReturnSelected()
		{
			foreach (LightControl c in this.Controls)
				if (c is Button && ((Button)c).Selected)
					return c.Name;
			return null;
		}

		/// <summary>
		/// Gives the text buttons the texts in turn, in the order they were added.
		/// </summary>
		public void UpdateTextButtonText(string[] texts)
		{
			int i = 0;
			foreach (LightControl c in this.Controls)
				if (c is TextButton && i < texts.Length)
					((TextButton)c).Text = texts[i++];
		}

		/// <summary>
		/// Sets the text of the container's label.
		/// </summary>
		public void UpdateLabelText(string text)
		{
			foreach (LightControl c in this.Controls)
				if (c is Label)
				{
					((Label)c).Text = text;
					return;
				}
		}
	}
}
