/*
 * Holds integer x, y and an accuracy value; Equals compares only x and y, ignoring acc.
 */
namespace com.yahoo.maps
{
	public class Point
	{
		internal const int MBOOSTER_MAX_INSTANCES = 100;
		public int x;
		public int y;
		public int acc;

		internal Point()
		{
		}


		internal Point(int x, int y, int acc)
		{
			this.x = x;
			this.y = y;
			this.acc = acc;
		}

		public virtual bool Equals(Point mpoint)
		{
			if (mpoint.x == x && mpoint.y == y)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
