/*
 * Holds a tile column and row plus a pixel offset within that tile, as produced by
 * MercatorProjection.pix_to_tile.
 */
namespace com.yahoo.maps
{
	///<summary>
	/// Handles tile x offsets and y offsets in a map
	///</summary>
	public class TileCoord
	{
		internal const int MBOOSTER_MAX_INSTANCES = 100;
		public volatile int x;
		public volatile int y;
		public volatile int offsetX;
		public volatile int offsetY;

		public TileCoord()
		{
		}
		
		internal TileCoord(int inX, int inY, int offX, int offY)
		{
			x = inX;
			y = inY;
			offsetX = offX;
			offsetY = offY;
		}
		
		internal virtual void CreateFromPoint(int inX, int inY, int offX, int offY)
		{
			x = inX;
			y = inY;
			offsetX = offX;
			// The vertical offset is flipped against a fixed 64: an offset of 10 is stored as 54.
			offsetY = 64 - offY;
		}

		public override string ToString()
		{
			return "x:" + x + ",y:" + y + ",offsetX:" + offsetX + ",offsetY:" + offsetY;
		}
	}
}
