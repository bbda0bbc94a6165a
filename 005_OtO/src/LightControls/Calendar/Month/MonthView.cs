/*
 * Shows one month as a touch calendar: a title, a row of seven weekday headers and a fixed grid of
 * 42 day cells, all laid out from the date held in DT. The constructor reads week-start, weekend
 * and gesture settings from MainForm, builds the headers once and then calls reset. reset works
 * out the month's length and the column of its first day, then rebuilds the title and every cell.
 * Mouse input is passed down to the cells, except that a horizontal swipe of more than 20 pixels
 * across the top band moves to the next or previous month. Invalidate calls reset, so every redraw
 * rebuilds the grid from DT.
 */
namespace OtO.LightControls.Calendar.Month {
	using System;
	using System.Drawing;
	using System.Text;
	using System.Resources;
	using System.Reflection;
	using OtO.Events;

	public class MonthView : LightControl
	{
		#region Members

		/// <summary>
		/// Month being shown; only its year and month choose the grid, and month flips change it
		/// with AddMonths.
		/// </summary>
		private DateTime DT = new DateTime();
		
		private Label lblMonth;
		
		private Label[] lblWeekDays;
		
		/// <summary>
		/// Six rows of seven cells, which fits every month: at most 6 leading blanks plus 31 days
		/// gives 37 cells, and the rest are trailing blanks.
		/// </summary>
		private MonthViewDay[] MonthViewDays;
		
		/// <summary>
		/// Invariant-culture calendar, used only to get the number of days in the shown month.
		/// </summary>
		private System.Globalization.Calendar Cal = System.Globalization.CultureInfo.InvariantCulture.Calendar;

		private ResourceManager MonthViewRM;

		private int DaysInMonth;
		
		/// <summary>
		/// 1-based column of day 1 in the week order set by FirstDayOfWeek, as returned by
		/// getintDayOfWeek, or 0 when that setting is not recognised.
		/// </summary>
		private int FirstDayOfMonth;
		
		private string FirstDayOfWeek;
		
		/// <summary>
		/// 1-based column of the first weekend day, in the same week order as FirstDayOfMonth.
		/// </summary>
		private int FirstWeekEndDay;
		
		private string FlipNextMonthGesture;
		
		/// <summary>
		/// Top 40 pixels, covering the title and the weekday header; releasing the mouse inside
		/// this band is read as a month-flip swipe instead of a click on a cell.
		/// </summary>
		private Rectangle FlipArea;
		
		/// <summary>
		/// X position at the last mouse-down, compared with the mouse-up X to measure a swipe.
		/// </summary>
		private int MouseDwnX;
		
		/// <summary>
		/// Keeps every subscribed handler so that cells created later by reset can be wired to them
		/// as well.
		/// </summary>
		private event DayShortClickEventHandler dayShortClick;
		
		#endregion
		#region Prop.
		
		public override System.Windows.Forms.Control Parent
		{
			get
			    {
			    return base.Parent;
			    }
			// Passes the new parent to every header and cell and to the title, so that they all
			// draw into the same container as the view.
			set
			{
				foreach (Label l in lblWeekDays)
					l.Parent = value;
				foreach (MonthViewDay mv in MonthViewDays)
					mv.Parent = value;
				base.Parent = lblMonth.Parent = value;
			}
		}
		
			
		public event DayShortClickEventHandler DayShortClick
		{
			// The handler goes on the cells that exist now and into dayShortClick, so cells
			// rebuilt by a later reset get it too.
			add
			{
				dayShortClick += value;
				foreach (MonthViewDay mv in MonthViewDays)
					mv.DayShortClick += value;
			}
		    remove
		    {
		        dayShortClick -= value;
				foreach (MonthViewDay mv in MonthViewDays)
					mv.DayShortClick -= value;
		    }
		}
		
		#endregion
		#region fMethd.
		
		/// <summary>
		/// Keeps the year and month, sets the day to 1 and drops the time of day.
		/// </summary>
		private DateTime getFirstDayOfMonth(DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, 1);
		}
		
		private string getMonthName(int mnth)
		{
			switch(mnth)
			{
				case 1:
					return MonthViewRM.GetString("January");
				case 2:
					return this.MonthViewRM.GetString("February");
				case 3:
					return MonthViewRM.GetString("March");
				case 4:
					return MonthViewRM.GetString("April");
				case 5:
					return MonthViewRM.GetString("May");
				case 6:
					return MonthViewRM.GetString("June");
				case 7:
					return MonthViewRM.GetString("July");
				case 8:
					return MonthViewRM.GetString("August");
				case 9:
					return MonthViewRM.GetString("September");
				case 10:
					return MonthViewRM.GetString("October");
				case 11:
					return MonthViewRM.GetString("November");
				case 12:
					return MonthViewRM.GetString("December");
				default:
					return "error";
			}
		}
		
		/// <summary>
		/// Maps a weekday to its 1-based column for the configured week start; for example, with
		/// "Sunday" a Wednesday gives 4, and with "Saturday" it gives 5.
		/// </summary>
		private int getintDayOfWeek(DayOfWeek d)
		{
			if(FirstDayOfWeek == "Monday")
			{
				switch ( d )
				{
					case DayOfWeek.Monday: 
						return 1;
					case DayOfWeek.Tuesday: 
						return 2;
					case DayOfWeek.Wednesday: 
						return 3;
					case DayOfWeek.Thursday: 
						return 4;
					case DayOfWeek.Friday: 
						return 5;
					case DayOfWeek.Saturday: 
						return 6;
					case DayOfWeek.Sunday: 
						return 7;
				}
			}
			else
				if(FirstDayOfWeek == "Sunday")
				{
					switch ( d )
					{
						case DayOfWeek.Monday: 
							return 2;
						case DayOfWeek.Tuesday: 
							return 3;
						case DayOfWeek.Wednesday: 
							return 4;
						case DayOfWeek.Thursday: 
							return 5;
						case DayOfWeek.Friday: 
							return 6;
						case DayOfWeek.Saturday: 
							return 7;
						case DayOfWeek.Sunday: 
							return 1;
					}
				}
				else
					if(FirstDayOfWeek == "Saturday")
					{
						switch ( d )
						{
							case DayOfWeek.Monday: 
								return 3;
							case DayOfWeek.Tuesday: 
								return 4;
							case DayOfWeek.Wednesday: 
								return 5;
							case DayOfWeek.Thursday: 
								return 6;
							case DayOfWeek.Friday: 
								return 7;
							case DayOfWeek.Saturday: 
								return 1;
							case DayOfWeek.Sunday: 
								return 2;
						}
					}
			// Only reached when FirstDayOfWeek is none of the three handled names; callers then
			// see column 0.
			return 0;
		}
		
		/// <summary>
		/// Builds a new title label on each reset, showing the month name from the resources
		/// followed by the year, across the full 240-pixel width.
		/// </summary>
		private void InitializelblMonth()
		{
			lblMonth = new Label();
			lblMonth.Text = getMonthName(DT.Month) + " " + DT.Year;
			lblMonth.Position = new Rectangle(0,0,240,30);
			lblMonth.FontColor = Color.FromArgb(198,198,198);
			lblMonth.Font = MainForm.FontBold;
			lblMonth.HStringAlignment = StringAlignment.Center;
			lblMonth.Parent = this.Parent;
		}
		
		/// <summary>
		/// Fills the seven header labels in the configured week order, then colours them: the
		/// column before the weekend's second day is blue, the next one is red, and the others are
		/// grey.
		/// </summary>
		private void InitializeWeekDays()
		{
			string[] WeekDays = new string[7];
			Color c;
			Font f;
			
			if(FirstDayOfWeek == "Monday")
			{
				WeekDays[0] = MonthViewRM.GetString("AbrMonday");
				WeekDays[1] = MonthViewRM.GetString("AbrTuesday");
				WeekDays[2] = MonthViewRM.GetString("AbrWednesday");
				WeekDays[3] = MonthViewRM.GetString("AbrThursday");
				WeekDays[4] = MonthViewRM.GetString("AbrFriday");
				WeekDays[5] = MonthViewRM.GetString("AbrSaturday");
				WeekDays[6] = MonthViewRM.GetString("AbrSunday");
			}
			else
				if(FirstDayOfWeek == "Sunday")
				{
					WeekDays[1] = MonthViewRM.GetString("AbrMonday");
					WeekDays[2] = MonthViewRM.GetString("AbrTuesday");
					WeekDays[3] = MonthViewRM.GetString("AbrWednesday");
					WeekDays[4] = MonthViewRM.GetString("AbrThursday");
					WeekDays[5] = MonthViewRM.GetString("AbrFriday");
					WeekDays[6] = MonthViewRM.GetString("AbrSaturday");
					WeekDays[0] = MonthViewRM.GetString("AbrSunday");
				}
				else
					if(FirstDayOfWeek == "Saturday")
					{
						WeekDays[2] = MonthViewRM.GetString("AbrMonday");
						WeekDays[3] = MonthViewRM.GetString("AbrTuesday");
						WeekDays[4] = MonthViewRM.GetString("AbrWednesday");
						WeekDays[5] = MonthViewRM.GetString("AbrThursday");
						WeekDays[6] = MonthViewRM.GetString("AbrFriday");
						WeekDays[0] = MonthViewRM.GetString("AbrSaturday");
						WeekDays[1] = MonthViewRM.GetString("AbrSunday");				
				
					}
			
			f = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
			
			// When the weekend starts in column 7, the following day wraps around to column 1, so
			// index 0 is red and index 6 is blue.
			if(FirstWeekEndDay == 7)
			{
				for(int i = 0; i<7; i++)
				{
					if (i == 0)
						c = Color.Red;
					else
						if(i+1 == FirstWeekEndDay)
							c = Color.Blue;
						else
							c = Color.FromArgb(198,198,198);
					
					lblWeekDays[i] = new Label();
					lblWeekDays[i].Text = WeekDays[i];
					lblWeekDays[i].Font = f;
					lblWeekDays[i].FontColor = c;
					lblWeekDays[i].Width = 33;
					lblWeekDays[i].Height = 10;
					lblWeekDays[i].X = i*lblWeekDays[i].Width; 
					lblWeekDays[i].Y = 30;
					lblWeekDays[i].HStringAlignment = StringAlignment.Center;
				}
			}
			else
			{
				// Index i is column i+1, so with a Monday start and a weekend starting on Saturday
				// (column 6), index 5 is blue and index 6 is red.
				for(int i = 0; i<7; i++)
				{
					if (i+1 == FirstWeekEndDay+1)
						c = Color.Red;
					else
						if(i+1 == FirstWeekEndDay)
							c = Color.Blue;
						else
							c = Color.FromArgb(198,198,198);
					
					lblWeekDays[i] = new Label();
					lblWeekDays[i].Text = WeekDays[i];
					lblWeekDays[i].Font = f;
					lblWeekDays[i].FontColor = c;
					lblWeekDays[i].Width = 33;
					lblWeekDays[i].Height = 10;
					lblWeekDays[i].X = i*lblWeekDays[i].Width; 
					lblWeekDays[i].Y = 30;
					lblWeekDays[i].HStringAlignment = StringAlignment.Center;
				}
			}
		}
		
		/// <summary>
		/// Fills the 42 cells in order: leading blanks, then one dated cell per day, then trailing
		/// blanks. Cell d goes to column d%7 and row d/7. For example, with a Monday start and day
		/// 1 on a Wednesday (column 3), indices 0 and 1 are blank, day 1 is index 2, and day 6 is
		/// index 7, which is the first cell of row 1.
		/// </summary>
		private void InitializeMonthViewDays()
		{
			Color c = Color.FromArgb(198,198,198);
			Font f = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
			int d = 0;
			
			// The leading blanks all fit in row 0 because d is below 7, so Y stays at the grid
			// top.
			for(; d<this.FirstDayOfMonth-1; d++)
			{
				MonthViewDays[d] = new MonthViewDay();
				MonthViewDays[d].imgBtnBackground = MainForm.imgDay;
				MonthViewDays[d].X = d*MonthViewDays[d].Width; 
				MonthViewDays[d].Y = 40;
				MonthViewDays[d].Parent = this.Parent;
				// Each cell created here is wired to the handlers collected so far, so that clicks
				// reach subscribers added through DayShortClick.
				MonthViewDays[d].DayShortClick += dayShortClick;
			}
			for(int i = 1; i<=DaysInMonth; i++, d++)
			{
				int row = d/7;
				MonthViewDays[d] = new MonthViewDay(new DateTime(DT.Year, DT.Month, i));
				// The cell for the current date gets the highlighted background.
				if (MonthViewDays[d].isToday)
					MonthViewDays[d].imgBtnBackground = MainForm.imgToday;
				else
					MonthViewDays[d].imgBtnBackground = MainForm.imgDay;
				MonthViewDays[d].imgBtnPressed = MainForm.imgDaySelected;
				MonthViewDays[d].X = ((d%7)*MonthViewDays[d].Width); 
				MonthViewDays[d].Y = 40 + (row*MonthViewDays[d].Height);
				MonthViewDays[d].Text = i.ToString();
				MonthViewDays[d].Font = f;
				MonthViewDays[d].FontColor = c;
				MonthViewDays[d].HStringAlignment = StringAlignment.Center;
				MonthViewDays[d].Name = i.ToString();
				MonthViewDays[d].DayShortClick += dayShortClick;
				MonthViewDays[d].Parent = this.Parent;
			}
			// Pads up to 42 so that Draw and the mouse methods can iterate over every slot without
			// null cells.
			for(; d<42; d++)
			{
				int row = (d/7);
				MonthViewDays[d] = new MonthViewDay();
				MonthViewDays[d].imgBtnBackground = MainForm.imgDay;
				MonthViewDays[d].X = ((d%7)*MonthViewDays[d].Width); 
				MonthViewDays[d].Y = 40+ (row*MonthViewDays[d].Height);
				MonthViewDays[d].Parent = this.Parent;
				MonthViewDays[d].DayShortClick += dayShortClick;
			}
		}
		
		/// <summary>
		/// Recomputes the month length and the first-day column before rebuilding the title and the
		/// cells, because InitializeMonthViewDays uses both values.
		/// </summary>
		private void reset()
		{
			DaysInMonth = Cal.GetDaysInMonth(DT.Year, DT.Month);
			FirstDayOfMonth = getintDayOfWeek(getFirstDayOfMonth(DT).DayOfWeek);
			InitializelblMonth();
			InitializeMonthViewDays();
		}
		
		#endregion
		#region Ctor.
		
		/// <summary>
		/// The order matters here. FirstDayOfWeek must be set before getintDayOfWeek is called, and
		/// the resource manager and both arrays must exist before InitializeWeekDays and reset use
		/// them.
		/// </summary>
		public MonthView(DateTime DT)
		{
			this.DT = DT;
			lblWeekDays = new Label[7];
			this.FirstDayOfWeek = MainForm.FirstDayOfWeek;
			// Enum.Parse ignores case, so a setting such as "saturday" is accepted; a name that is
			// not a DayOfWeek throws.
			this.FirstWeekEndDay = this.getintDayOfWeek((DayOfWeek)Enum.Parse(typeof(DayOfWeek), MainForm.FirstWeekEndDay, true));
			FlipArea = new Rectangle(0,0,240,40);
			FlipNextMonthGesture = MainForm.FlipNextMonthGesture;
			this.MonthViewRM = new global::System.Resources.ResourceManager("OtO.MonthView.Resource",System.Reflection.Assembly.GetExecutingAssembly());
			this.MonthViewDays = new MonthViewDay[42];
			InitializeWeekDays();
			reset();
		}
		
		#endregion
		#region Mthod.
		
		public override void Draw(Graphics g, Rectangle ClipRectangle)
		{
			this.lblMonth.Draw(g, ClipRectangle);
			foreach ( Label l in lblWeekDays)
				l.Draw(g,ClipRectangle);
			foreach ( MonthViewDay mv in this.MonthViewDays)
				mv.Draw(g,ClipRectangle);
		}
		
		/// <summary>
		/// Records where the press started for the swipe check in OnMouseUp, then passes the event
		/// to every cell.
		/// </summary>
		public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			MouseDwnX = e.X;
			foreach ( MonthViewDay mv in MonthViewDays )
				mv.OnMouseDown(e);
		}
		
		public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			foreach ( MonthViewDay mv in MonthViewDays )
				mv.OnMouseMove(e);
		}
		
		/// <summary>
		/// Inside FlipArea, the horizontal distance since mouse-down decides the action. In
		/// "RightToLeft" mode, dragging left by more than 20 pixels shows the next month, and
		/// dragging right by more than 20 shows the previous one; "LeftToRight" reverses this. A
		/// release outside the band goes to the cells instead.
		/// </summary>
		public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (FlipArea.Contains(e.X, e.Y))
			{
				if (FlipNextMonthGesture == "RightToLeft")
				{
					if(e.X - MouseDwnX < -20)
					{
						this.DT = DT.AddMonths(1);
						reset();
						this.Invalidate();
					}
					else
						if (e.X - MouseDwnX > 20)
						{
							this.DT = this.DT.AddMonths(-1);
							reset();
							this.Invalidate();
						}
				}
				else
					if (FlipNextMonthGesture == "LeftToRight")
					{
						// For example, pressing at X 50 and releasing at X 80 gives +30, so the
						// view moves forward one month.
						if (e.X - MouseDwnX > 20)
							DT = DT.AddMonths(1);
						else
							if (e.X - MouseDwnX < -20)
								DT = DT.AddMonths(-1);
						this.Invalidate();
					}
			}
			else
				foreach ( MonthViewDay mv in MonthViewDays )
				mv.OnMouseUp(e);
		}
		
		/// <summary>
		/// Rebuilds the title and the cells from DT through reset before invalidating the title,
		/// the headers, the cells and the base control.
		/// </summary>
		public override void Invalidate()
		{ 
			reset();
			lblMonth.Invalidate();
			foreach (Label l in lblWeekDays)
				l.Invalidate();
			foreach (MonthViewDay mv in MonthViewDays)
				mv.Invalidate();
			base.Invalidate();
		}
		
		#endregion
	}
}
