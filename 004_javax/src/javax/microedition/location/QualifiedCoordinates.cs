/*
 * Adds horizontal and vertical accuracy to Coordinates, both set through checking setters that the
 * constructor calls after the base constructor checks the position.
 */
using System;
using javax.microedition.location._win32apiWrappers;
using javaNet.lang;

namespace javax.microedition.location
{
	public class QualifiedCoordinates : Coordinates
	{
		private float horizontalAccuracy;
		private float verticalAccuracy;

		public QualifiedCoordinates(double latitude, double longitude, float altitude,
			float horizontalAccuracy, float verticalAccuracy) : base(latitude, longitude, altitude)
		{
			setHorizontalAccuracy(horizontalAccuracy);
			setVerticalAccuracy(verticalAccuracy);
		}

		public float getHorizontalAccuracy()
		{
			return horizontalAccuracy;
		}

		public float getVerticalAccuracy()
		{
			return verticalAccuracy;
		}

		public void setHorizontalAccuracy(float horizontalAccuracy)
		{
			// Negative values throw, and smaller non-negative values rise to 1, so 0 and 0.4 both
			// become 1. NaN fails the < 0 test and Math.Max returns NaN, so NaN is stored as is.
			if (horizontalAccuracy < 0)
			{
				throw new IllegalArgumentException("Horizontal accuracy has to be larger than 0, it was set to: " + horizontalAccuracy);
			}
			this.horizontalAccuracy = Math.Max(1, horizontalAccuracy);
		}

		public void setVerticalAccuracy(float verticalAccuracy)
		{
			if (verticalAccuracy < 0)
			{
				throw new IllegalArgumentException("Vertical accuracy has to be larger than 0, it was set to: " + verticalAccuracy);
			}
			this.verticalAccuracy = Math.Max(1, verticalAccuracy);
		}
	}
}
