using System.Reflection;
using Xunit;
using ZENLALIA.GraphControls;

namespace ZENLALIA.Tests
{
	public class StripChartTests
	{
		static object Field(StripChart chart, string name)
		{
			return typeof(StripChart).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chart);
		}

		[Fact]
		public void AddedSampleMovesTheScales()
		{
			StripChart chart = new StripChart();
			chart.Width = 200;
			chart.Height = 100;
			chart.addData(199f);
			// 199 gives a basic unit of 50, so the top rounds up to 200; one sample is 10 s: 2 minutes.
			Assert.Equal(200f, (float) Field(chart, "currentYMax"));
			Assert.Equal(120f, (float) Field(chart, "currentXMax"));
			Assert.Equal("2 minutes", (string) Field(chart, "xMaxLabel"));
		}
	}
}
