// Stand-in for Microsoft.WindowsCE.Forms.Notification, the Windows Mobile notification bubble.
// Here the bubble is a small window at the top of the screen showing the caption and the text
// while Visible is true; a click on it dismisses it. Called members only (006_PPC6700hack).
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public class Notification : System.ComponentModel.Component
	{
		string caption = "";
		string text = "";
		bool visible;
		Form bubble;
		Label body;

		// The bubble's title.
		public string Caption
		{
			get { return caption; }
			set { caption = value; if (bubble != null) bubble.Text = value; }
		}

		// The bubble's message.
		public string Text
		{
			get { return text; }
			set { text = value; if (body != null) body.Text = value; }
		}

		// True while the bubble is shown.
		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				if (value)
				{
					if (bubble == null || bubble.IsDisposed)
					{
						bubble = new Form();
						bubble.FormBorderStyle = FormBorderStyle.FixedToolWindow;
						bubble.StartPosition = FormStartPosition.Manual;
						bubble.Location = new Point(0, 0);
						bubble.Size = new Size(240, 100);
						bubble.ShowInTaskbar = false;
						bubble.TopMost = true;
						body = new Label();
						body.Dock = DockStyle.Fill;
						body.Click += delegate { Visible = false; };
						bubble.Controls.Add(body);
						bubble.FormClosed += delegate { visible = false; bubble = null; };
					}
					bubble.Text = caption;
					body.Text = text;
					bubble.Show();
				}
				else if (bubble != null)
				{
					Form b = bubble;
					bubble = null;
					b.Close();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Visible = false;
			base.Dispose(disposing);
		}
	}
}
