/*
 * Stores a road segment as per-tile data: the constructor sizes three parallel arrays to
 * numberOfTiles, addTile fills one slot of them, and addSegmentBounds records two corner tiles.
 */
using javaNet.lang;
namespace com.yahoo.go.app
{	
	public class RoadSegmentInfo
	{
		internal const int MBOOSTER_MAX_INSTANCES = 50;
		public int turnType = - 1;
		public int boundTileX1;
		public int boundTileY1;
		public int boundTileX2;
		public int boundTileY2;
		public int[] tileCoordsX;
		public int[] tileCoordsY;		
		public short[][] points;
		public object[] continuePoints = null;
	
		public RoadSegmentInfo(int numberOfTiles)
		{
			tileCoordsX = new int[numberOfTiles];
			tileCoordsY = new int[numberOfTiles];
			points = new short[numberOfTiles][];
		}
		
		/// <summary>
		/// tileIndex must be below the constructor's numberOfTiles; tilePoints is copied into a new
		/// array, so the caller may reuse its own.
		/// </summary>
		public virtual void addTile(int tileIndex, int[] tileData, short[] tilePoints)
		{
			tileCoordsX[tileIndex] = tileData[0];
			tileCoordsY[tileIndex] = tileData[1];
			points[tileIndex] = new short[tilePoints.Length];
			for (int i = 0; i < tilePoints.Length; i++)
			{
				points[tileIndex][i] = tilePoints[i];
			}
		}
		
		public virtual void  addSegmentBounds(int[] boundTiles)
		{
			this.boundTileX1 = boundTiles[0];
			this.boundTileY1 = boundTiles[1];
			this.boundTileX2 = boundTiles[2];
			this.boundTileY2 = boundTiles[3];
		}
	}
}
