using System.Drawing;
using System.Windows.Forms;

namespace OtO.LightControls
{
	/// <summary>
	/// Base of every control drawn by the program itself. Positions are in the parent form's
	/// client coordinates, and the parent form passes its mouse events on unchanged.
	/// </summary>
	public class LightControl
	{
		private Control parent;
		private Rectangle position;
		private bool visible = true;
		private string name;

		public virtual Control Parent
		{
			get { return this.parent; }
			set { this.parent = value; }
		}

		public Rectangle Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		public int X
		{
			get { return this.position.X; }
			set { this.position.X = value; }
		}

		public int Y
		{
			get { return this.position.Y; }
			set { this.position.Y = value; }
		}

		public int Width
		{
			get { return this.position.Width; }
			set { this.position.Width = value; }
		}

		public int Height
		{
			get { return this.position.Height; }
			set { this.position.Height = value; }
		}

		/// <summary>
		/// A hidden control is neither drawn nor given mouse events by its container.
		/// </summary>
		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public virtual void Draw(Graphics g, Rectangle ClipRectangle)
		{
		}

		public virtual void OnMouseDown(MouseEventArgs e)
		{
		}

		public virtual void OnMouseMove(MouseEventArgs e)
		{
		}

		public virtual void OnMouseUp(MouseEventArgs e)
		{
		}

		/// <summary>
		/// Repaints the parent form, which draws the current screen again.
		/// </summary>
		public virtual void Invalidate()
		{
			if (this.parent != null)
				this.parent.Invalidate();
		}
	}
}
