using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace ZENLALIA.GraphControls
{
	/// <summary>
	/// Plots samples that are assumed to be 10 seconds apart. Every value is kept, so a rescale can
	/// repaint the whole series from m_values.
	/// </summary>
	public class StripChart : Control
	{
		private ArrayList m_values;

		public delegate void DelegateAddData(object sender, EventArgs args);
		private DelegateAddData m_delegateAddData;
		private EventHandler m_addDataEventHandler;
		private Graphics m_graphics;
		private float weightedAverage;
		private float oldWeightedAverage;

		private int yScaleWidth;
		private int xScaleHeight;
		private float xRange;
		private float yRange;

		private float currentXMax;
		private float currentYMax;
		private float basicUnitY;

		private TimeSpan m_xInterval;
		private float m_xMax;
		private float m_xMin;
		private float m_yMax;
		private float m_yMin;
		private string m_unit;
		private bool m_showAverage;
		private float m_decay;

		private Pen dataPen = new Pen(Color.Red);
		private Pen weightedPen = new Pen(Color.DarkRed);
		private Pen borderPen = new Pen(Color.Black);
		private Pen gridPen = new Pen(Color.LightGray);

		private Font labelFont = new Font("Arial", 10, FontStyle.Regular);
		private Brush labelBrush = new SolidBrush(Color.Black);

		private string xMaxLabel = "";

		public StripChart()
		{
			InitializeComponent();

			m_values = new ArrayList();
			m_delegateAddData = new DelegateAddData(this._addData);
			m_addDataEventHandler = new System.EventHandler(
				m_delegateAddData.Invoke);

			// This Graphics is kept until the control is resized. _addData uses it to draw new
			// segments outside OnPaint.
			m_graphics = this.CreateGraphics();
			currentXMax = this.xMax;
			currentYMax = this.yMax;
			basicUnitY = getBasicUnit(currentYMax);
			weightedAverage = 0f;
			oldWeightedAverage = 0f;
			calcScale();
		}
		~StripChart()
		{
			m_graphics.Dispose();
		}

		private void InitializeComponent()
		{
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Under Mono a Graphics from CreateGraphics() stays clipped to the size the control had
			// when it was made, so it is made again at the new size.
			m_graphics = this.CreateGraphics();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			int leftEdgeOfGraph = this.calcX(this.xMin);
			int graphWidth = this.calcX(this.currentXMax) - leftEdgeOfGraph;
			int topEdgeOfGraph = this.calcY(this.currentYMax);
			int graphHeight = this.calcY(this.yMin) - topEdgeOfGraph;

			for (float unit=this.basicUnitY; 
				unit < this.currentYMax; 
				unit += this.basicUnitY)
			{

				int yVal = calcY(unit);
				e.Graphics.DrawLine(gridPen, 
					leftEdgeOfGraph, 
					yVal, 
					leftEdgeOfGraph+graphWidth-1,
					yVal);
			}

			int oldX = -1;
			int oldY = -1;

			// draw the initial average
			if (m_values.Count >= 1)
			{
				// Restarting from the first value makes the repaint rebuild the same running
				// average that addData built up one sample at a time.
				this.weightedAverage = (float) m_values[0];
			}

			// Draw all the lines
			for (int i=0; i<m_values.Count; i++)
			{
				//time is in seconds
				int xPos = calcX(10*i);
				int yPos = calcY((float)m_values[i]);

				// set old values for the moving average graph
				if (oldX < 0)
				{
					oldX = xPos;
					oldY = yPos;
				}

				// calculate average for next value
				this.oldWeightedAverage = this.weightedAverage;
				// The average is an exponential moving average. With decay 0.25, an average of 8
				// and a value of 12, it becomes 8*0.75 + 12*0.25 = 9.
				this.weightedAverage = this.oldWeightedAverage * (1 - this.decay) 
					+ (float) m_values[i] * this.decay;

				// determine positions of graph lines for our seriesAverage
				int oldAvgYPos = this.calcY(this.oldWeightedAverage);
				int avgYPos = this.calcY(this.weightedAverage);
				
				// draw lines
				e.Graphics.DrawLine(dataPen, oldX, oldY, xPos, yPos);
				// Three lines one pixel apart give the average a thick stroke, so it stands out
				// from the data line.
				if (this.showAverage)
				{
					e.Graphics.DrawLine(weightedPen,
						oldX, oldAvgYPos+1, xPos, avgYPos+1);
					e.Graphics.DrawLine(weightedPen, 
						oldX, oldAvgYPos, xPos, avgYPos);
					e.Graphics.DrawLine(weightedPen, 
						oldX, oldAvgYPos-1, xPos, avgYPos-1);
				}

				// save position for next generation
				oldX = xPos;
				oldY = yPos;
			}

			string lowLabel = this.getLabelY(0);

			SizeF yMinLabelSize = e.Graphics.MeasureString(lowLabel, this.labelFont);
			int yMinLabelWidth = (int) yMinLabelSize.Width;
			int yMinLabelHeight = (int) yMinLabelSize.Height;

			SizeF xMaxLabelSize = e.Graphics.MeasureString(this.xMaxLabel, this.labelFont);
			int xMaxLabelWidth = (int) xMaxLabelSize.Width;
	
			e.Graphics.DrawString(xMaxLabel, labelFont, labelBrush,
				(float) (this.Width-1-xMaxLabelWidth), (float) (calcY(0)+1));

			e.Graphics.DrawString(this.getLabelY(this.currentYMax), this.labelFont, this.labelBrush,
				(float) 0, (float) 0);

			e.Graphics.DrawString(this.getLabelY(0), this.labelFont, this.labelBrush,
				(float) (this.yScaleWidth-yMinLabelWidth),
				(float) (calcY(0) - yMinLabelHeight));

			e.Graphics.DrawRectangle(borderPen, leftEdgeOfGraph, topEdgeOfGraph,
				graphWidth, graphHeight);
		}

		/// <summary>
		/// The command to add data to end of graph.
		/// </summary>
		/// <param name="yValue">The yValue</param>
		public void addData(float yValue) 
		{ 
			m_values.Add(yValue); 
			if (m_values.Count == 1)
			{
				// The first sample seeds the average, so the line starts at that value rather than
				// rising from 0.
				this.weightedAverage = yValue;
			}
			this.oldWeightedAverage = this.weightedAverage;
			this.weightedAverage = this.weightedAverage * (1 - this.m_decay)
				+ yValue * this.m_decay;
			// This is called directly. The average must already be updated above, because the
			// drawing reads oldWeightedAverage and weightedAverage.
			_addData(null, null);
		}

		public void reset()
		{
			this.currentXMax = xMax;
			this.currentYMax = yMax;

			m_values.Clear();
			calcScale();
			this.Invalidate();
		}

		/// <summary>
		/// The real, un-invoked version of addData.
		/// Paints the next line.
		/// </summary>
		private void _addData(object sender, EventArgs args) 
		{
			// paint the next line
			if (m_values.Count > 0)
			{
				int index = m_values.Count - 1;
				int oldIndex = index - 1;
				// For the first sample both ends are index 0, so the segment has zero length.
				if (oldIndex < 0)
					oldIndex = 0;


				float oldTime = 10 * oldIndex;   // time is in seconds
				float time = 10 * index;
				float oldYValue = (float) m_values[oldIndex];
				float yValue = (float) m_values[index];

				// A point beyond either axis cannot be drawn incrementally. The scale is
				// recomputed and the whole control repaints through OnPaint.
				if (time > currentXMax || yValue > currentYMax)
				{
					calcScale();
					this.Invalidate();
					return;
				}

				int xPos = calcX(time);
				int oldX = calcX(oldTime);
				int yPos = calcY(yValue);
				int oldY = calcY(oldYValue);

				int oldAvgYPos = this.calcY(this.oldWeightedAverage);
				int avgYPos = this.calcY(this.weightedAverage);
				
				// draw lines
				this.m_graphics.DrawLine(dataPen, oldX, oldY, xPos, yPos);
				if (this.showAverage)
				{
					this.m_graphics.DrawLine(weightedPen,
						oldX, oldAvgYPos-1, xPos, avgYPos-1);
					this.m_graphics.DrawLine(weightedPen, 
						oldX, oldAvgYPos, xPos, avgYPos);
					this.m_graphics.DrawLine(weightedPen, 
						oldX, oldAvgYPos+1, xPos, avgYPos+1);
				}
			}
		}

		/// <summary>
		/// Gets the region we need to repaint, when
		/// we add data.
		/// </summary>
		/// <returns>The region</returns>
		private Rectangle getInvalidRegion()
		{
			int i=m_values.Count - 1;
			return new Rectangle (i-1, 0, 3, this.Height);
		}

		private int findListStart(Rectangle repaintArea)
		{
			int start = repaintArea.Left - 2;
			if (start < 0)
				start = 0;
			return start;
		}

		private int findListStop(Rectangle repaintArea)
		{
			int stop = repaintArea.Right + 2;
			if (stop >= m_values.Count)
				stop = m_values.Count - 1;
			return stop;
		}

		#region coordinate-calculation code

		private int calcX(float xValue)
		{
			// keep it simple for x:
			// we already have a list with equality
			// of interval.
			// width-1=xMax, but no -1 here.
			int graphLeftEdge = this.yScaleWidth + 1; // leave 1 blank column
			int graphWidth = this.Width - graphLeftEdge - 1;

			// For example, with xMin 0, xRange 600 and a graph 200 pixels wide, a time of 300 s
			// maps to the left edge plus 100.
			float graphedPos = (xValue - this.xMin) / this.xRange;
			
			return graphLeftEdge + (int) Math.Round(graphWidth * graphedPos);
		}

		private int calcY(float yValue)
		{
			// Screen y grows downward, so values are subtracted from the axis bottom. The height
			// leaves room for the x label row and the border.
			int heightOfYAxis = this.Height-1-xScaleHeight-1;
			int graphHeight = heightOfYAxis;

			// yRange must be nonzero, which means currentYMax must differ from yMin.
			float graphedPos = (yValue - this.yMin) / this.yRange;

			return heightOfYAxis 
				- (int) Math.Round(graphHeight * graphedPos);
		}
		#endregion

		#region scale-calculation code

		private void calcScale()
		{
			basicUnitY = getBasicUnit(currentYMax);

			// The axes never shrink below the configured xMax and yMax.
			if (currentXMax < xMax)
				currentXMax = xMax;
			if (currentYMax < yMax)
			{
				currentYMax = yMax;
				basicUnitY = getBasicUnit(currentYMax);
			}

			// I know times 10 is just a magic
			// number. :-(
			int totalSeconds = 0;
			float maxVal = 0f;
			for (int i=0; i<m_values.Count; i++)
			{
				if ((float) m_values[i] > maxVal)
					maxVal = (float) m_values[i];
			}
			// For example, 10 samples give 100 s, which is 1.67 minutes. That falls in the
			// 2-minute bucket, so currentXMax becomes 120.
			totalSeconds = 10*m_values.Count;
			if (totalSeconds <= 0)
				totalSeconds = (int) this.currentXMax;
			if (totalSeconds < this.xMax)
				totalSeconds = (int) this.xMax;
			
			System.TimeSpan timeSpan = new TimeSpan(0, 0, totalSeconds);

			// Spans of 2 days or more are rounded up to whole days. Spans of 1.5 hours or more are
			// rounded up to whole hours. For example, 95 minutes becomes 2 hours (7200 s).
			if (timeSpan.TotalDays >= 2.0)
			{
				int days = (int) Math.Ceiling(timeSpan.TotalDays);
				this.currentXMax = 86400 * days;
				xMaxLabel = ""+days+" days";
			}
			else if (timeSpan.TotalHours >= 1.5)
			{
				int hours = (int) Math.Ceiling(timeSpan.TotalHours);
				this.currentXMax = 3600 * hours;
				xMaxLabel = ""+hours+" hours";
			}
			else // calculate in terms of minutes
			{
				// even though the line might not start at (0,0),
				// the xMax label indicates the range graphed
				float minutes = (float) timeSpan.TotalMinutes;

				// pick units of two, five, or ten minutes
				int unitsOfTime = 0;
				if (minutes <= 2)
					unitsOfTime = 2;
				else if (minutes <= 5)
					unitsOfTime = 5;
				else if (minutes <= 10)
					unitsOfTime = 10;
				else if (minutes <= 15)
					unitsOfTime = 15;
				else if (minutes <= 20)
					unitsOfTime = 20;
				else if (minutes <= 30)
					unitsOfTime = 30;
				else if (minutes <= 45)
					unitsOfTime = 45;
				else if (minutes <= 60)
					unitsOfTime = 60;
				else // assume minutes <= 90
					unitsOfTime = 90;

				this.currentXMax = 60 * unitsOfTime;
				xMaxLabel = ""+unitsOfTime+" minutes";
			}

			// The top is rounded up to a multiple of the basic unit. For example, a maximum of 199
			// gives a unit of 50, so the top becomes 4*50 = 200. If nothing is positive,
			// currentYMax is kept as it was.
			if (maxVal > 0)
			{
				if (maxVal < this.yMax)
					maxVal = this.yMax;
				basicUnitY = getBasicUnit(maxVal);
				float normalMaxVal = maxVal / basicUnitY;
				this.currentYMax = basicUnitY * 
					((float) Math.Ceiling(normalMaxVal));
			}

			xRange = this.currentXMax - this.xMin;
			yRange = this.currentYMax - this.yMin;

			// The label widths are measured only after currentYMax is final, because the text
			// depends on it. yScaleWidth then moves the left edge used by calcX.
			string yLabel = getLabelY(this.currentYMax);
			this.yScaleWidth = (int) this.m_graphics.MeasureString(yLabel, this.labelFont).Width;

			this.xScaleHeight = (int) this.m_graphics.MeasureString(xMaxLabel, this.labelFont).Height;
		}


		/// <summary>
		/// Gets the "basic" amount between scale-labels.  For
		/// instance, if maxVal is 95, the basic unit would be 10.
		/// If 455, the basic unit would be 100. 
		/// </summary>
		/// <param name="maxVal">The "max" value to display</param>
		/// <returns>The "basic" amount in between scale-labels,
		/// so there will be no more than 10 scale labels.</returns>
		private float getBasicUnit(float maxVal)
		{
			// basic unit is a function of the order
			// of magnitude.
			// Let maxVal=199.  Then:
			// log10(199) = ~2.3
			// floor(2.3) = 2, 10^2 = 100, which
			// is our basic unit.  
			float unit = (float) Math.Pow(10, Math.Floor(Math.Log10(maxVal)));
			float normalMaxVal = maxVal/unit;

			// If there are more than 5 units, we can fit
			// another marker on.  Divide by two, to get a new
			// basic unit.
			// 199/100 = 1.99 (less than 5)
			// 100/2 = 50 = new basic unit
			if (normalMaxVal < 5)
				unit/=2;
			return unit;
		}

		#endregion

		#region string-calculation code

		private string getLabelY(float yValue)
		{
			return String.Format("{0} {1}", 
				yValue, this.unit);
		}


		#endregion

		#region properties

		public TimeSpan xInterval
		{
			get
			{
				return m_xInterval;
			}
			set
			{
				m_xInterval = value;
				// Each axis setter rescales at once. The unit, showAverage and decay setters do
				// not, so their changes show only on a later repaint or rescale.
				calcScale();
			}
		}

		public float xMax
		{
			get
			{
				return m_xMax;
			}

			set
			{
				m_xMax = value;
				calcScale();
			}
		}

		public float xMin
		{
			get
			{
				return m_xMin;
			}
			set
			{
				m_xMin = value;
				calcScale();
			}
		}

		public float yMax
		{
			get
			{
				return m_yMax;
			}
			set
			{
				m_yMax = value;
				calcScale();
			}
		}

		public float yMin
		{
			get
			{
				return m_yMin;
			}
			set
			{
				m_yMin = value;
				calcScale();
			}
		}

		public string unit
		{
			get
			{
				return m_unit;
			}
			set
			{
				m_unit = value;
			}
		}

		public bool showAverage
		{
			get
			{
				return m_showAverage;
			}
			set
			{
				m_showAverage = value;
			}
		}

		public float decay
		{
			get
			{
				return m_decay;
			}
			set
			{
				// Values from 0 to 1 keep the average a blend of the old average and the new
				// value. At 1 the average simply follows the data.
				m_decay = value;
			}
		}

		#endregion
	}
}
