using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLALIA.GraphControls;
using ZENLALIA.SystemUtils;

namespace ZENLALIA.Example
{
	/// <summary>
	/// Hosts a StripChart of the battery drain: one sample of Current.getCurrentBatteryUsage()
	/// every 10 seconds, the step the chart assumes. The environment variable
	/// ZENLALIA_SAMPLE_SECONDS shortens the period for a try; the chart still counts each
	/// sample as 10 seconds.
	/// </summary>
	public class BatteryForm : Form
	{
		private StripChart chart;
		private Timer sampleTimer;

		public BatteryForm()
		{
			this.Text = "Battery current";
			this.ClientSize = new Size(240, 268);

			chart = new StripChart();
			chart.Dock = DockStyle.Fill;
			chart.BackColor = Color.White;
			chart.unit = "mA";
			chart.showAverage = true;
			chart.decay = 0.25f;
			this.Controls.Add(chart);

			int seconds = 10;
			string setting = Environment.GetEnvironmentVariable("ZENLALIA_SAMPLE_SECONDS");
			if (setting != null && setting != "")
				seconds = Int32.Parse(setting);
			sampleTimer = new Timer();
			sampleTimer.Interval = seconds * 1000;
			sampleTimer.Tick += new EventHandler(sampleTimer_Tick);
			sampleTimer.Enabled = true;
		}

		private void sampleTimer_Tick(object sender, EventArgs e)
		{
			// The current is negative while the battery discharges; the chart's scale grows
			// from 0 upward, so the drain is plotted as a positive number.
			chart.addData(-Current.getCurrentBatteryUsage());
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new BatteryForm());
		}
	}
}
