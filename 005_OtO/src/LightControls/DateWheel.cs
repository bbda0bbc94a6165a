/*
 * A date-and-time picker drawn as four wheel-like columns: date, hour (12-hour), minutes and
 * AM/PM. Each column shows the previous value, the current value in bold and the next value, in
 * rows at Y+15, Y+40 and Y+65. The constructor fixes the hit regions from the control's position.
 * Setting DateTime builds the labels with initLabels, and a vertical drag of more than 25 pixels
 * inside a column moves DT and rebuilds the labels.
 */
namespace OtO.LightControls {
	using System;
	using System.Text;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using System.Reflection;

	public class DateWheel : Button
	{
		#region Members
		
		private ResourceManager DateWheelRM;
		
		/// <summary>
		/// Hit rectangles for the date, hour, minute and AM/PM columns, in that order. Their X
		/// offsets 0, 121, 156 and 191 match the label columns.
		/// </summary>
		private Rectangle[] Regions;
		
		private Label[] lblAMPM;
		
		private Label[] lblMinutes;
		
		private Label[] lblHours;

		private Label[] lblDates;
		
		/// <summary>
		/// Value being edited; all label texts are derived from it.
		/// </summary>
		private DateTime DT;
		
		#endregion
		#region Prop.
		
		/// <summary>
		/// Setting the value rebuilds every label. It has to be set at least once before Draw or
		/// OnMouseUp, because the label arrays are created only by initLabels.
		/// </summary>
		public DateTime DateTime {
			get { return DT; }
			set
			{
				DT = value;
				initLabels();
			}
		}
		
		#endregion
		#region fMethd.
		
		/// <summary>
		/// Turns month 1–12 into its abbreviation from the resources; any other value gives
		/// "error".
		/// </summary>
		private string getMonthAbr(int mnth)
		{
			switch(mnth)
			{
				case 1:
					return DateWheelRM.GetString("AbrJan");
				case 2:
					return DateWheelRM.GetString("AbrFeb");
				case 3:
					return DateWheelRM.GetString("AbrMar");
				case 4:
					return DateWheelRM.GetString("AbrApr");
				case 5:
					return DateWheelRM.GetString("AbrMay");
				case 6:
					return DateWheelRM.GetString("AbrJun");
				case 7:
					return DateWheelRM.GetString("AbrJul");
				case 8:
					return DateWheelRM.GetString("AbrAug");
				case 9:
					return DateWheelRM.GetString("AbrSep");
				case 10:
					return DateWheelRM.GetString("AbrOct");
				case 11:
					return DateWheelRM.GetString("AbrNov");
				case 12:
					return DateWheelRM.GetString("AbrDec");
				default:
					return "error";
			}
		}
		
		/// <summary>
		/// Takes its keys from the same resource set that MonthView uses for its weekday headers.
		/// </summary>
		private string getDayAbr(DayOfWeek d)
		{
			switch(d)
			{
				case DayOfWeek.Monday:
					return DateWheelRM.GetString("AbrMonday");
				case DayOfWeek.Tuesday:
					return DateWheelRM.GetString("AbrTuesday");
				case DayOfWeek.Wednesday:
					return DateWheelRM.GetString("AbrWednesday");
				case DayOfWeek.Thursday:
					return DateWheelRM.GetString("AbrThursday");
				case DayOfWeek.Friday:
					return DateWheelRM.GetString("AbrFriday");
				case DayOfWeek.Saturday:
					return DateWheelRM.GetString("AbrSaturday");
				case DayOfWeek.Sunday:
					return DateWheelRM.GetString("AbrSunday");
				default:
					return "Error";
			}
		}
		
		/// <summary>
		/// Recreates all label arrays from DT. Neighbour values come from DateTime arithmetic, so
		/// they roll over correctly across hours, days and months.
		/// </summary>
		private void initLabels()
		{
			lblAMPM = new Label[2];
			lblAMPM[0] = new Label();
			lblAMPM[1] = new Label();
			// In the afternoon the PM label sits in the bold centre row with AM above it; in the
			// morning AM sits in the centre with PM below. OnMouseUp reads these Y positions back
			// to decide which AM/PM swipe is allowed.
			if (this.DT.Hour >= 12)
			{
				lblAMPM[0].Position = new Rectangle(this.X+191,this.Y+15,35,25);
				lblAMPM[0].Font = MainForm.FontRegular;
				lblAMPM[0].FontColor = Color.FromArgb(150,150,150);
				lblAMPM[0].HStringAlignment = StringAlignment.Center;
				lblAMPM[0].Text = "AM";
				
				lblAMPM[1].Position = new Rectangle(this.X+191,this.Y+40,35,25);
				lblAMPM[1].Font = MainForm.FontBold;
				lblAMPM[1].FontColor = Color.FromArgb(70,70,70);
				lblAMPM[1].HStringAlignment = StringAlignment.Center;
				lblAMPM[1].Text = "PM";
			}
			else
			{
				lblAMPM[0].Position = new Rectangle(this.X+191,this.Y+40,35,25);
				lblAMPM[0].Font = MainForm.FontBold;
				lblAMPM[0].FontColor = Color.FromArgb(70,70,70);
				lblAMPM[0].HStringAlignment = StringAlignment.Center;
				lblAMPM[0].Text = "AM";
				
				lblAMPM[1].Position = new Rectangle(this.X+191,this.Y+65,35,25);
				lblAMPM[1].Font = MainForm.FontRegular;
				lblAMPM[1].FontColor = Color.FromArgb(150,150,150);
				lblAMPM[1].HStringAlignment = StringAlignment.Center;
				lblAMPM[1].Text = "PM";
				}
			
			lblMinutes = new Label[3];
			lblMinutes[0] = new Label();
			lblMinutes[1] = new Label();
			lblMinutes[2] = new Label();
			
			lblMinutes[0].Position = new Rectangle(this.X+156,this.Y+15,35,25);
			lblMinutes[0].Font = MainForm.FontRegular;
			lblMinutes[0].FontColor = Color.FromArgb(150,150,150);
			lblMinutes[0].HStringAlignment = StringAlignment.Center;
			// Neighbours are 5 minutes away and wrap around; for example, 10:58 shows 53, 58 and
			// 3.
			lblMinutes[0].Text = this.DT.AddMinutes(-5).Minute.ToString();


			lblMinutes[1].Position = new Rectangle(this.X+156,this.Y+40,35,25);
			lblMinutes[1].Font = MainForm.FontBold;
			lblMinutes[1].FontColor = Color.FromArgb(70,70,70);
			lblMinutes[1].HStringAlignment = StringAlignment.Center;
			lblMinutes[1].Text = this.DT.Minute.ToString();

			
			lblMinutes[2].Position = new Rectangle(this.X+156,this.Y+65,35,25);
			lblMinutes[2].Font = MainForm.FontRegular;
			lblMinutes[2].FontColor = Color.FromArgb(150,150,150);
			lblMinutes[2].HStringAlignment = StringAlignment.Center;
			lblMinutes[2].Text = this.DT.AddMinutes(5).Minute.ToString();
			
			lblHours = new Label[3];
			lblHours[0] = new Label();
			lblHours[1] = new Label();
			lblHours[2] = new Label();
			lblHours[0].Position = new Rectangle(this.X+121,this.Y+15,35,25);
			lblHours[0].Font = MainForm.FontRegular;
			lblHours[0].FontColor = Color.FromArgb(150,150,150);
			lblHours[0].HStringAlignment = StringAlignment.Center;
			// Converts to 12-hour form: hours above 12 lose 12, hour 0 shows "12", and 12 stays
			// "12". For example, at 00:30 the column shows 11, 12 and 1.
			if (this.DT.AddHours(-1).Hour>12)
				lblHours[0].Text = (this.DT.AddHours(-1).Hour-12).ToString();
			else
				if (this.DT.AddHours(-1).Hour == 0)
					lblHours[0].Text = "12";
				else
					lblHours[0].Text = this.DT.AddHours(-1).Hour.ToString();

			lblHours[1].Position = new Rectangle(this.X+121,this.Y+40,35,25);
			lblHours[1].Font = MainForm.FontBold;
			lblHours[1].FontColor = Color.FromArgb(70,70,70);
			lblHours[1].HStringAlignment = StringAlignment.Center;
			if (this.DT.Hour>12)
				lblHours[1].Text = (this.DT.Hour-12).ToString();
			else
				if (this.DT.Hour == 0)
					lblHours[1].Text = "12";
				else
					lblHours[1].Text = this.DT.Hour.ToString();

			lblHours[2].Position = new Rectangle(this.X+121,this.Y+65,35,25);
			lblHours[2].Font = MainForm.FontRegular;
			lblHours[2].FontColor = Color.FromArgb(150,150,150);
			lblHours[2].HStringAlignment = StringAlignment.Center;
			if (this.DT.AddHours(1).Hour>12)
				lblHours[2].Text = (this.DT.AddHours(1).Hour-12).ToString();
			else
				if (this.DT.AddHours(1).Hour == 0)
					lblHours[2].Text = "12";
				else
					lblHours[2].Text = this.DT.AddHours(1).Hour.ToString();
			
			lblDates = new Label[3];
			lblDates[0] = new Label();
			lblDates[1] = new Label();
			lblDates[2] = new Label();
			lblDates[0].Position = new Rectangle(this.X,this.Y+15,120,25);
			lblDates[0].Font = MainForm.FontRegular;
			lblDates[0].FontColor = Color.FromArgb(150,150,150);
			lblDates[0].HStringAlignment = StringAlignment.Center;
			// Each date row reads "weekday month day", so 31 January shows 1 February in the next
			// row.
			lblDates[0].Text = getDayAbr(this.DT.AddDays(-1).DayOfWeek) + " "+ getMonthAbr(this.DT.AddDays(-1).Month) +" "+ this.DT.AddDays(-1).Day;
			
			lblDates[1].Position = new Rectangle(this.X,this.Y+40,120,25);
			lblDates[1].Font = MainForm.FontBold;
			lblDates[1].FontColor = Color.FromArgb(70,70,70);
			lblDates[1].HStringAlignment = StringAlignment.Center;
			lblDates[1].Text = getDayAbr(this.DT.DayOfWeek) + " "+ getMonthAbr(this.DT.Month) +" "+ this.DT.Day;
			

			lblDates[2].Position = new Rectangle(this.X,this.Y+65,120,25);
			lblDates[2].Font = MainForm.FontRegular;
			lblDates[2].FontColor = Color.FromArgb(150,150,150);
			lblDates[2].HStringAlignment = StringAlignment.Center;
			lblDates[2].Text = getDayAbr(this.DT.AddDays(1).DayOfWeek) + " "+ getMonthAbr(this.DT.AddDays(1).Month) +" "+ this.DT.AddDays(1).Day;
		}
		
		/// <summary>
		/// Uses the control's current X, Y and Height, so the position must already be set.
		/// Rectangle.Contains excludes the right edge, which means the pixel at X+120 falls in no
		/// column.
		/// </summary>
		private void initRegions()
		{
			Regions = new Rectangle[4];
			Regions[0] = new Rectangle(this.X,this.Y,120,this.Height);
			Regions[1] = new Rectangle(this.X+121,this.Y,35,this.Height);
			Regions[2] = new Rectangle(this.X+156,this.Y,35,this.Height);
			Regions[3] = new Rectangle(this.X+191,this.Y,35,this.Height);
		}
		
		#endregion
		#region Ctor.
		
		/// <summary>
		/// Position and parent are assigned before initRegions so that the hit regions are computed
		/// at the right place.
		/// </summary>
		public  DateWheel(Image imgBtnBackground, int X, int Y, Control Parent)
		{
			this.Parent = Parent;
			this.X = X;
			this.Y = Y;
			this.imgBtnBackground = imgBtnBackground;
			DateWheelRM = new global::System.Resources.ResourceManager("OtO.MonthView.Resource",System.Reflection.Assembly.GetExecutingAssembly());
			initRegions();
		}
		
		#endregion
		#region Mthod.
		
		/// <summary>
		/// Draws the background image first, then the labels on top of it.
		/// </summary>
		public override void Draw(Graphics g, Rectangle r)
		{
			g.DrawImage(this.imgBtnBackground, this.X, this.Y);
			lblAMPM[0].Draw(g, r);
			lblAMPM[1].Draw(g, r);
			foreach(Label l in lblMinutes)
				l.Draw(g, r);
			foreach(Label l in lblHours)
				l.Draw(g, r);
			foreach(Label l in lblDates)
				l.Draw(g, r);
		}
		
		/// <summary>
		/// MouseDownY is inherited, and a negative difference means an upward drag. Dragging up by
		/// more than 25 pixels moves the column forward, and dragging down moves it back. The
		/// columns do not overlap, so at most one branch acts.
		/// </summary>
		public override void OnMouseUp(MouseEventArgs e)
		{
			if (Regions[3].Contains(e.X, e.Y))
			{
					// A drag up switches AM to PM only while AM is in the centre row (AM below
					// Y+15). A drag down switches PM to AM only while PM is in the centre row.
					// Each switch is a 12-hour shift, so the date can change.
					if (e.Y - this.MouseDownY < -25 && lblAMPM[0].Y > this.Y+15)
						{
							DT = DT.AddHours(12);
							initLabels();
						}
						else
							if (e.Y - this.MouseDownY > 25 && lblAMPM[1].Y < this.Y+65)
							{
								DT = DT.AddHours(-12);
								initLabels();
							}
			}
			if (Regions[2].Contains(e.X, e.Y))
			{
				// A 5-minute step can roll over the hour or the day, and the hour and date labels
				// follow because initLabels rebuilds everything.
				if (e.Y - this.MouseDownY < -25)
				{
					DT = DT.AddMinutes(5);
					initLabels();
				}
				else
					if (e.Y - this.MouseDownY > 25)
					{
						DT = DT.AddMinutes(-5);
						initLabels();
					}
			}
			if (Regions[1].Contains(e.X, e.Y))
			{
				if (e.Y - this.MouseDownY < -25)
				{
					DT = DT.AddHours(1);
					initLabels();
					this.Invalidate();
				}
				else
					if (e.Y - this.MouseDownY > 25)
					{
						DT = DT.AddHours(-1);
						initLabels();
						this.Invalidate();
					}
			}
			if (Regions[0].Contains(e.X, e.Y))
			{
				if (e.Y - this.MouseDownY < -25)
				{
					DT = DT.AddDays(1);
					initLabels();
				}
				else
					if (e.Y - this.MouseDownY > 25)
					{
						DT = DT.AddDays(-1);
						initLabels();
					}
			}
			// The base handler runs after any change, whether or not a drag was recognised.
			base.OnMouseUp(e);
		}
		
		#endregion
	}
}
