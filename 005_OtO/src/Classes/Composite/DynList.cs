/*
 * A vertically scrolling list of items under a 30-pixel title bar, with drag scrolling and a
 * momentum fling. indexY is the screen y of the first item's top, and drawing, scrolling and tap
 * hit testing all read it; scrollbounds keeps it in range. A press records the start point and
 * stops any running fling. A drag moves indexY and stores a velocity. A release in the title bar
 * raises MenuClick; elsewhere it starts the decaying fling timer, and a release close to the press
 * point is passed as a tap to the item under it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using OtO.Events;

namespace OtO.Classes.Composite
{
	/// <summary>
	/// Summary description for DynList.
	/// </summary>	
	
	public class DynList : LightControls.Container
	{
		/// <summary>
		/// Items are drawn, and hit tested, in list order, each one stacked directly below the
		/// previous one.
		/// </summary>
		protected List<Base.DynListItem> ListItems = new List<Base.DynListItem>();
		
		private int indexY = 30;
		/// <summary>
		/// Sum of the heights of the added items; it gives the lower scroll limit in scrollbounds.
		/// </summary>
		private int GlobalHeight = 0;
		
		private int prevY;
		
		private Timer timer = new Timer();
		
		private bool scrollable = false;
		
		private int count;
		
		private int velocity;
		
		/// <summary>
		/// Set when a press stops a running fling, so that the following release is not taken as a
		/// tap on an item.
		/// </summary>
		private bool ForcedStop = false;
		
		private int MouseDwnY;
		
		private LightControls.Label lbl;
		
		private Rectangle MenuArea;
		
		public event MenuClickEventHandler MenuClick;
		
		public DynList(Image imgBackground, Control Parent)
			: base(imgBackground)
		{
			this.imgBackground = imgBackground;
			this.Parent = Parent;
			this.Width = this.Parent.ClientSize.Width;
			this.Height = this.Parent.ClientSize.Height;		
			
			this.MenuArea = new Rectangle(0, 0, this.Width, 30);
			
			//Timer
			timer.Interval=10;
			timer.Tick+=new EventHandler(timer_Tick);
			timer.Enabled = false;
			//Timer
			
			lbl = new LightControls.Label();
			lbl.Parent = this.Parent;
			lbl.Text = "All Tasks";
			lbl.Position = new Rectangle(0, 0, this.Width, 30);
			lbl.Font = MainForm.FontBold;
			lbl.FontColor = Color.White;
			lbl.HStringAlignment = StringAlignment.Center;
			lbl.Visible = true;

			add(lbl);
		}
		
		public DynList(Image imgBackground, Control Parent, Base.DynListItem[] aDLI, string Title)
			: base(imgBackground)
		{
			this.Parent = Parent;
			this.Width = this.Parent.ClientSize.Width;
			this.Height = this.Parent.ClientSize.Height;
			
			this.MenuArea = new Rectangle(0, 0, this.Width, 30);

			//Timer
			timer.Interval=10;
			timer.Tick+=new EventHandler(timer_Tick);
			timer.Enabled = false;
			//Timer
			
			lbl = new LightControls.Label();
			lbl.Parent = this.Parent;
			lbl.Text = Title;
			lbl.Position = new Rectangle(0, 0, this.Width, 30);
			lbl.Font = MainForm.FontBold;
			lbl.FontColor = Color.White;
			lbl.HStringAlignment = StringAlignment.Center;
			lbl.Visible = true;

			add(lbl);
			
			foreach(Base.DynListItem dli in aDLI)
				this.add(dli);
		}
		
		/// <summary>
		/// Each tick moves the list by velocity, then every fifth tick moves velocity one step
		/// toward zero. For example, a velocity of 6 reaches 0 after 30 ticks, and the timer then
		/// turns itself off.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			this.indexY += this.velocity;
			scrollbounds();
			this.Parent.Invalidate();
			if (++this.count % 5 == 0 )
			{
				if (this.velocity<0)
					this.velocity++;
				else if (this.velocity > 0)
					this.velocity--;
			}
			if (this.velocity == 0 )
			{
				this.timer.Enabled = false;
				// Resetting count makes the next fling start its decay cycle fresh.
				this.count = 0;
			}
		}
		
		/// <summary>
		/// Keeps the list inside its range: the first item never goes below the title bar (indexY
		/// at most 30), and the last item's bottom never rises above the control's bottom. With
		/// Height 320 and GlobalHeight 500, indexY stays within -180 to 30. Hitting either limit
		/// also ends a fling.
		/// </summary>
		private void scrollbounds()
		{
			if( this.indexY > 30)
			{
				this.indexY=30;
				this.velocity = 0;
			}
			else if( this.indexY + this.GlobalHeight < this.Height)
			{
				this.indexY = this.Height - this.GlobalHeight;
				this.velocity = 0;
			}
		}
		
		public void add(Base.DynListItem dli)
		{
			dli.parent = this.Parent;
			this.GlobalHeight+=dli.Height;
			this.ListItems.Add(dli);
			// The list becomes scrollable only once the items together are taller than the
			// control; remove clears the flag once they fit again.
			if(this.GlobalHeight>this.Height) this.scrollable=true;
		}
		
		public void remove(Base.DynListItem li)
		{
			this.ListItems.Remove(li);
			this.GlobalHeight-=li.Height;
			if(this.GlobalHeight<=this.Height) this.scrollable=false;

		}

		public override void Draw(Graphics g, Rectangle ClipRectangle)
		{
			base.Draw(g, ClipRectangle);
			// tIndexY walks down the item tops. An item is drawn only when some of it lies between
			// 0 and Height, so an item 40 high whose top is at -50 is skipped.
			int tIndexY = this.indexY;
			// The clip keeps items from painting over the 30-pixel title row.
			g.Clip = new Region(new Rectangle(0, 30, Width, Height-30));
			foreach(Base.DynListItem dli in this.ListItems)
			{
	            if ((tIndexY > (0 - dli.Height)) && (tIndexY < Height))
				{
					dli.Draw(g, ClipRectangle, 0, tIndexY);
				}
				tIndexY += dli.Height;
			}		
		}
		
		/* Draw a screenshot */
		public override void Draw()
		{
			// The same layout as the other Draw, rendered into grScreenShot so it can be shown
			// while the list is not live.
			base.Draw(grScreenShot, new Rectangle(0, 0, this.Parent.ClientSize.Width, this.Parent.ClientSize.Height));
			int tIndexY = this.indexY;
			grScreenShot.Clip = new Region(new Rectangle(0, 30, Width, Height-30));
			foreach(Base.DynListItem dli in this.ListItems)
			{
	            if ((tIndexY > (0 - dli.Height)) && (tIndexY < Height))
				{
					dli.Draw(grScreenShot, Position, 0, tIndexY);
				}
				tIndexY += dli.Height;
			}		
		}
		
		public override void OnMouseDown(MouseEventArgs e)
		{
			// prevY is the reference for drag deltas, and MouseDwnY is kept to tell a tap from a
			// drag on release.
			this.MouseDwnY = prevY = e.Y;
			if(this.velocity !=0)
			{
				this.velocity=0;
				this.ForcedStop=true;
			}
			this.timer.Enabled = false;
		}
		
		public override void OnMouseMove(MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				if(this.scrollable)
				{
					this.indexY += (e.Y - this.prevY);
					scrollbounds();
					this.Parent.Invalidate();
					// Half of the latest move step becomes the fling speed. A 14-pixel step gives
					// 7, while ±1 truncates to 0.
					this.velocity = (e.Y - this.prevY)/2;
					this.prevY = e.Y;
				}
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (this.MenuArea.Contains(e.X, e.Y))
			{
				this.MenuClick(this);
			}
			else if(this.scrollable)
				this.timer.Enabled = true;
			// Movement of less than 10 px counts as a tap. offset is how far down the item stack the
			// tap lies.
			if(!this.ForcedStop && Math.Abs(e.Y-this.MouseDwnY)<10)
			{
				int tHeight=0;
				// For example, with indexY -20, a tap at y 100 gives offset 120, which with
				// 50-pixel items falls in the third item (100 to 150); taps above y 30 reach no
				// item.
				int offset=e.Y-this.indexY;
				foreach(Base.DynListItem dli in this.ListItems)
				{
					if((offset>=tHeight)&&(offset<tHeight+dli.Height)&&(e.Y >= 30))
					{
						dli.OnMouseUp(e);
					}
					tHeight+=dli.Height;
				}
			}
			this.ForcedStop=false;
		}		
	}
}
