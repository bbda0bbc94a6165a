/*
 * Manages a set of containers for one window. Focused containers are drawn live and receive mouse
 * input. Unfocused visible ones are painted from their screenshot images, with the focused
 * container's area clipped out. The Parent setter builds the full-window clip region, so it must
 * be assigned before Draw. testanim slides the second container over or away from the first and
 * then swaps which one has focus.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace OtO
{
	/// <summary>
	/// Summary description for Screen.
	/// </summary>
	public class Screen
	{
		/// <summary>
		/// Recorded during Draw and read by OnMouseUp, so mouse-up hit testing follows the last
		/// drawn frame. Before any Draw it is an empty rectangle, so every release is rejected.
		/// </summary>
		private Rectangle FocusRectangle;
		private Region UnfocusClipRegion;
		private Control parent;
		public Control Parent
		{
			set
			{
				this.parent = value;
				UnfocusClipRegion = new Region(new Rectangle(0, 0, this.parent.ClientSize.Width, this.parent.ClientSize.Height));
			}
		}
		
		public ArrayList Containers = new ArrayList();
		public Screen()
		{
			
		}
		
		public void add(LightControls.Container c)
		{
			Containers.Add(c);
		}
		
		public void remove(LightControls.Container c)
		{
			Containers.Remove(c);
		}
		
		public void Draw(Graphics g, Rectangle ClipRectangle)
		{
			foreach(LightControls.Container c in Containers)
				if (c.Visible && c.Focus)
				{
					c.Draw(g, ClipRectangle);
					// With several focused containers, the one drawn last decides this rectangle.
					FocusRectangle = c.Position;
				}
			foreach(LightControls.Container c in Containers)
				if (c.Visible && !c.Focus)
				{			
					// A fresh clone per container, because Exclude changes the region it is called
					// on and the base region must stay whole.
					Region clip = UnfocusClipRegion.Clone();
					clip.Exclude(FocusRectangle);
					g.Clip = clip;				
					g.DrawImage(c.imgScreenShot, 0, 0);
				}
			return;
		}
		
		/* OnMouse invocation */
		public bool OnMouseUp(MouseEventArgs e)
		{
			// Returns false without dispatching for releases outside the focused area; otherwise
			// it returns true, even when no container is focused. Press and move events get no
			// such check.
			if (!FocusRectangle.Contains(e.X, e.Y)) return false;
				
				foreach(LightControls.Container c in Containers)
				if (c.Focus) c.OnMouseUp(e);
			
			return true;
		}
		
		public void OnMouseDown(MouseEventArgs e)
		{
			foreach(LightControls.Container c in Containers)
				if (c.Focus) c.OnMouseDown(e);
		}
		
		public void OnMouseMove(MouseEventArgs e)
		{
			foreach(LightControls.Container c in Containers)
				if (c.Focus) c.OnMouseMove(e);
		}

		/* Animation testing functionality */
		public void testanim(Graphics g, int AnimSpeed, string Anim)
		{
			int stop, st, ct, elapsed, y;
			// Works on the containers at index 0 and 1 and does nothing with fewer than two.
			if (Containers.Count>1)
			{
				
				g.Clip = new Region(((LightControls.Container)Containers[1]).Position);
				st = Environment.TickCount;
				// The loops below busy-wait on TickCount for AnimSpeed milliseconds. Comparing
				// stop-ct against zero keeps working across tick-counter wraparound, and an
				// AnimSpeed of 0 skips the loop, so no division by zero happens.
				stop = st+AnimSpeed;
				ct = Environment.TickCount;
				switch (Anim)
				{
				case "dwn" :
					while(stop-ct>0)
					{elapsed = ct - st;
					// Offset grows linearly with time: with Height 300 and AnimSpeed 500, at 250
					// ms y is 150, so container 1 is drawn at -150, its lower half visible as it
					// slides down into place.
					y = (elapsed*((LightControls.Container)Containers[1]).Height)/AnimSpeed;
					g.DrawImage(((LightControls.Container)Containers[1]).imgScreenShot, ((LightControls.Container)Containers[1]).X, y - ((LightControls.Container)Containers[1]).Height, ((LightControls.Container)Containers[1]).Position, GraphicsUnit.Pixel);
					ct = Environment.TickCount;}
					((LightControls.Container)Containers[1]).Focus = true;
					((LightControls.Container)Containers[1]).Visible = true;
					((LightControls.Container)Containers[0]).Focus = false;
					break;
				case "up" :
					while(stop-ct>0)
					{elapsed = ct - st;
					y = (elapsed*((LightControls.Container)Containers[1]).Height)/AnimSpeed;
					// Container 1 slides upward while the strip of height y uncovered at the
					// bottom is repainted from container 0's screenshot.
					g.DrawImage(((LightControls.Container)Containers[1]).imgScreenShot, ((LightControls.Container)Containers[1]).X, 0 - y, ((LightControls.Container)Containers[1]).Position, GraphicsUnit.Pixel);
					g.DrawImage(((LightControls.Container)Containers[0]).imgScreenShot, new Rectangle(((LightControls.Container)Containers[1]).X, ((LightControls.Container)Containers[1]).Height - y, ((LightControls.Container)Containers[1]).Width, y), new Rectangle(((LightControls.Container)Containers[1]).X, ((LightControls.Container)Containers[1]).Height - y, ((LightControls.Container)Containers[1]).Width, y), GraphicsUnit.Pixel);
					ct = Environment.TickCount;}
					((LightControls.Container)Containers[1]).Focus = false;
					((LightControls.Container)Containers[1]).Visible = false;
					((LightControls.Container)Containers[0]).Focus = true;
					break;
				}
				// Any other Anim value changes no focus and only triggers this repaint.
				parent.Invalidate();
			}
		}

	}
}
