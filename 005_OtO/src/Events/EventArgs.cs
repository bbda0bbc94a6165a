/*
 * Event data for short clicks, holding a position, a vertical delta and a name, with a subclass
 * adding a date. The base fields are readonly and are set only by the constructor.
 */
using System;

namespace OtO.Events
{
	public class ShortClickEventArgs : EventArgs
	{
		public readonly int X;
		public readonly int Y;
		public readonly int Deltay;
		public readonly string Name;
		public ShortClickEventArgs(int x, int y, int deltay, string name)
		{
			X = x; Y = y; Deltay = deltay; Name = name;
		}
	}
	public class DayShortClickEventArgs : ShortClickEventArgs
	{
		public DateTime Date;
		public DayShortClickEventArgs(int x, int y, int deltay, string name, DateTime Date)
			:base(x, y, deltay, name)
		{
			this.Date = Date;
		}
	}
}
