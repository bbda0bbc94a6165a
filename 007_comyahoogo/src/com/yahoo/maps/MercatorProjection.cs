/*
 * Converts between latitude/longitude, global pixel coordinates and tile coordinates for one
 * Mercator zoom level fixed at construction. ll_to_xy chains ll_to_pxy and pix_to_tile; xy_to_ll
 * turns a tile plus in-tile offset into pixels and calls pxy_to_ll. Pixel x counts from longitude
 * -180, pixel y from the equator, positive for northern latitudes.
 */
using System;

namespace com.yahoo.maps
{
	///<summary>
	/// Handle all projections and coordinate conversion in maps.
	///</summary>
	public class MercatorProjection
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;	
		internal int tilew;
		internal int tileh;
		internal int level_; // {1..18}
		internal int ntiles_w_;
		internal int ntiles_h_;
		public readonly static double[][] zoomUnits;
		private double _pixel_height_div2;
		private double _pi_div_pixel_height_div2;
		private double x_per_lon_;
		private const int MAXLEVEL = 18;

		public MercatorProjection(int p_level, int intilew, int intileh)
		{
			tilew = intilew;
			tileh = intileh;

			// Out-of-range levels are clamped, so 0 becomes 1 and 25 becomes 18.
			if (p_level < 1) // {1, .., MAXLEVEL}
			{
				level_ = 1;
			}
			else if (p_level > MAXLEVEL)
			{
				level_ = MAXLEVEL;
			}
			else
			{
				level_ = p_level;
			}

			// World size halves per level: level 1 gives 2^25 pixels, level 18 gives 256, which
			// with 64-pixel tiles is 4 tiles across.
			int numpixels = 1 << (26 - level_);

			ntiles_w_ = numpixels / tilew;
			ntiles_h_ = numpixels / tileh;

			x_per_lon_ = 0.00277777777777;
			// Pixels per degree of longitude, so 360 degrees spans about numpixels.
			x_per_lon_ *= numpixels;

			_pixel_height_div2 = numpixels / 2;
			_pi_div_pixel_height_div2 = Math.PI / _pixel_height_div2;
		}

		internal virtual Point ll_to_pxy(double lat, double lon)
		{
			double abslat;
			double positive_lon;
			Point ret = new Point();
			abslat = Math.Abs(lat);
			positive_lon = lon + 180;
			// Out-of-range input returns the default point at 0,0.
			if (abslat >= 90 || positive_lon > 360 || positive_lon < 0)
			{
				return ret;
			}
			abslat = abslat * com.yahoo.go.util.Util.RAD_PER_DEG;
			ret.x = (int)(positive_lon * x_per_lon_);
			// Mercator y for the absolute latitude as ln(tan + sec) / π, scaled by half the world
			// height; the sign is restored below. Example: lon 0 gives x near numpixels/2, lat 0
			// gives y 0.
			double d = com.yahoo.go.util.Util.ln(Math.Tan(abslat) + (1 / Math.Cos(abslat))) / Math.PI;
			ret.y = (int)(d * _pixel_height_div2);
			if (lat < 0)
			{
				ret.y = -ret.y;
			}
			return ret;
		}

		internal virtual TileCoord ll_to_xy(GeoPoint gp)
		{
			Point p = ll_to_pxy(gp.m_lat, gp.m_lon);
			return pix_to_tile(p.x, p.y);
		}

		internal virtual TileCoord pix_to_tile(int xp, int yp)
		{
			TileCoord ret = new TileCoord();
			int abs_y = Math.Abs(yp);
			// Index and offset come from the absolute y so southern values mirror northern ones
			// before both are negated; the division is integer, truncating toward zero. With
			// 64-pixel tiles, yp -100 gives yind -1 and yoff -36.
			int xind = (int)Math.Floor((double)(xp / tilew));
			int xoff = xp % tilew;
			int yind = (int)Math.Floor((double)(abs_y / tileh));
			int yoff = abs_y % tileh;
			if (yp < 0)
			{
				yoff = -yoff;
				yind = -yind;
			}
			ret.CreateFromPoint(xind, yind, xoff, yoff);
			return ret;
		}

		public virtual GeoPoint pxy_to_ll(int x_pixel, int y_pixel)
		{
			GeoPoint gp = new GeoPoint();
			double lon = x_pixel / x_per_lon_;
			double lat = y_pixel * _pi_div_pixel_height_div2;
			lat = com.yahoo.go.util.Util.atan(com.yahoo.go.util.Util.sinh(lat)) / com.yahoo.go.util.Util.RAD_PER_DEG;
			// A longitude outside 0..360 degrees returns 0,0; a latitude at or beyond ±90 returns
			// the longitude with latitude left at 0.
			if (lon < 0 || lon > 360)
			{
				return gp;
			}
			gp.m_lon = lon - 180;
			if (lat <= -90 || lat >= 90)
			{
				return gp;
			}
			gp.m_lat = lat;
			return gp;
		}

		public virtual GeoPoint xy_to_ll(int col, int row, int x, int y)
		{
			long xpixel = (long)col * tilew + x;
			long ypixel = (long)row * tileh + y;
			return pxy_to_ll((int)xpixel, (int)ypixel);
		}

		///<summary>
		/// The value is meter/pixel.
		///</summary>
		static MercatorProjection()
		{
			zoomUnits = new double[MAXLEVEL][]
			{
				new double[2] {0.000892857D, 0.000555556D}, 
				new double[2] {0.001785714D, 0.001111111D}, 
				new double[2] {0.003571429D, 0.002232143D}, 
				new double[2] {0.007142857D, 0.004464286D}, 
				new double[2] {0.014285714D, 0.008823529D}, 
				new double[2] {0.028571429D, 0.017647059D}, 
				new double[2] {0.057142857D, 0.035714286D}, 
				new double[2] {0.114285714D, 0.071428571D}, 
				new double[2] {0.225806452D, 0.142857143D}, 
				new double[2] {0.461538462D, 0.285714286D}, 
				new double[2] {0.919117647D, 0.566037736D}, 
				new double[2] {1.838235294D, 1.136363636D}, 
				new double[2] {3.676470588D, 2.272727273D}, 
				new double[2] {7.352941176D, 4.545454545D}, 
				new double[2] {14.70588235D, 9.090909091D}, 
				new double[2] {29.41176471D, 18.18181818D}, 
				new double[2] {58.82352942D, 36.36363636D}, 
				new double[2] {117.64705884D, 72.72727272D}
			};
		}
	}

}
