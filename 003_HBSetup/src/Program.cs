using System;
using System.Windows.Forms;

namespace HBSetup
{
	static class Program
	{
		/// <summary>
		/// Opens the editor for the button number given (1 when none is given), or the about
		/// screen for "about".
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "about")
			{
				Application.Run(new about());
				return;
			}
			EditButton eb = new EditButton();
			eb.btn = args.Length > 0 ? int.Parse(args[0]) : 1;
			eb.LoadBtn();
			Application.Run(eb);
		}
	}
}
