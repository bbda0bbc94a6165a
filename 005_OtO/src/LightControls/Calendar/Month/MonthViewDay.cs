using System;
using OtO.Events;

namespace OtO.LightControls.Calendar.Month
{
	/// <summary>
	/// One day cell of the month grid. A blank cell carries 4501-01-01, the date the day click
	/// ignores.
	/// </summary>
	public class MonthViewDay : TextButton
	{
		private DateTime date = new DateTime(4501, 1, 1);

		public event DayShortClickEventHandler DayShortClick;

		public MonthViewDay()
		{
			this.ShortClick += new ShortClickEventHandler(this.OnShortClick);
		}

		public MonthViewDay(DateTime date)
			: this()
		{
			this.date = date;
		}

		public bool isToday
		{
			get { return this.date.Date == DateTime.Today; }
		}

		private void OnShortClick(object sender, ShortClickEventArgs e)
		{
			if (DayShortClick != null)
				DayShortClick(this, new DayShortClickEventArgs(e.X, e.Y, e.Deltay, e.Name, this.date));
		}
	}
}
