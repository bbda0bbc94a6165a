using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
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

		static StripChart Chart(int samples, float value)
		{
			StripChart chart = new StripChart();
			chart.Width = 200;
			chart.Height = 100;
			for (int i = 0; i < samples; i++)
				chart.addData(value);
			return chart;
		}

		[Fact]
		public void AddedSampleMovesTheScales()
		{
			StripChart chart = Chart(1, 199f);
			// 199 gives a basic unit of 50, so the top rounds up to 200; one sample is 10 s: 2 minutes.
			Assert.Equal(200f, (float) Field(chart, "currentYMax"));
			Assert.Equal(120f, (float) Field(chart, "currentXMax"));
			Assert.Equal("2 minutes", (string) Field(chart, "xMaxLabel"));
		}

		// The scale follows a sample past the right edge: the 14th sample (at 130 s) is the first
		// past the 2 minutes of one sample, and the span is then the 140 s of 14 samples.
		[Theory]
		[InlineData(14, 300f, "5 minutes")]        // 140 s
		[InlineData(400, 5400f, "90 minutes")]     // last rescale at 362 samples, 60.3 minutes
		[InlineData(542, 7200f, "2 hours")]        // 5420 s, just over 1.5 hours
		[InlineData(17282, 259200f, "3 days")]     // just over 2 days
		public void TimeSpanOfTheSamplesPicksTheXBucket(int samples, float xMax, string label)
		{
			StripChart chart = Chart(samples, 1f);
			Assert.Equal(xMax, (float) Field(chart, "currentXMax"));
			Assert.Equal(label, (string) Field(chart, "xMaxLabel"));
		}

		[Fact]
		public void TopOfFiveUnitsOrMoreKeepsTheWholeUnit()
		{
			// 95 is 9.5 units of 10, so the unit is not halved and the top rounds up to 100.
			StripChart chart = Chart(1, 95f);
			Assert.Equal(10f, (float) Field(chart, "basicUnitY"));
			Assert.Equal(100f, (float) Field(chart, "currentYMax"));
		}

		[Fact]
		public void AxesNeverShrinkBelowTheConfiguredMaxima()
		{
			StripChart chart = new StripChart();
			chart.Width = 200;
			chart.Height = 100;
			chart.xMax = 600f;
			chart.yMax = 100f;
			// Past the top: the y axis follows the data, the x axis keeps its 10 minutes.
			chart.addData(150f);
			Assert.Equal(150f, (float) Field(chart, "currentYMax"));
			Assert.Equal(600f, (float) Field(chart, "currentXMax"));
			Assert.Equal("10 minutes", (string) Field(chart, "xMaxLabel"));
			// Past the right edge: the x axis follows the data, the y axis keeps its 100.
			chart.reset();
			for (int i = 0; i < 62; i++)
				chart.addData(30f);
			Assert.Equal(900f, (float) Field(chart, "currentXMax"));
			Assert.Equal(100f, (float) Field(chart, "currentYMax"));
		}

		[Fact]
		public void AverageMovesByDecayAndTheRepaintRebuildsIt()
		{
			StripChart chart = new StripChart();
			chart.Width = 200;
			chart.Height = 100;
			chart.decay = 0.25f;
			chart.addData(8f);
			chart.addData(12f);
			// The first sample seeds the average; then 8*0.75 + 12*0.25 = 9.
			Assert.Equal(9f, (float) Field(chart, "weightedAverage"));
			using (Bitmap bitmap = new Bitmap(200, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				typeof(StripChart).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(chart, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 200, 100)) });
			}
			Assert.Equal(9f, (float) Field(chart, "weightedAverage"));
		}

		// A new sample is drawn outside OnPaint with the Graphics the chart keeps; once the chart has
		// its size, that Graphics covers the whole chart, so the sample shows with no host repaint.
		[Fact]
		public void AddedSampleIsDrawnOverTheWholeChart()
		{
			using (Form form = new Form())
			{
				StripChart chart = new StripChart();
				chart.Dock = DockStyle.Fill;
				form.ClientSize = new Size(240, 268);
				form.Controls.Add(chart);
				form.Show();
				Graphics g = (Graphics) Field(chart, "m_graphics");
				Assert.Equal(chart.ClientSize, Size.Round(g.VisibleClipBounds.Size));
			}
		}
	}
}
