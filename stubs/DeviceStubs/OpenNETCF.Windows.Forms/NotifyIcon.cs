// Stand-in for OpenNETCF.Windows.Forms.NotifyIcon, an icon in the Windows Mobile task bar tray.
// Here it is a desktop tray icon (System.Windows.Forms.NotifyIcon, shown where the desktop has a
// tray) whose Click it passes on. Called members only (006_PPC6700hack).
using System;
using System.Drawing;

namespace OpenNETCF.Windows.Forms
{
	public class NotifyIcon : System.ComponentModel.Component
	{
		System.Windows.Forms.NotifyIcon tray = new System.Windows.Forms.NotifyIcon();

		// Raised when the icon is tapped.
		public event EventHandler Click;

		public NotifyIcon()
		{
			tray.Click += delegate(object sender, EventArgs e) { OnClick(e); };
		}

		public Icon Icon
		{
			get { return tray.Icon; }
			set { tray.Icon = value; }
		}

		// True while the icon is in the tray.
		public bool Visible
		{
			get { return tray.Visible; }
			set { tray.Visible = value; }
		}

		protected virtual void OnClick(EventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				tray.Dispose();
			base.Dispose(disposing);
		}
	}
}
