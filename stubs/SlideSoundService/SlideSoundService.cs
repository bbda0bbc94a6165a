// Stand-in for \Windows\SlideSoundService.exe, the device's background service that plays a sound
// or runs a program when the keyboard slides in or out (002_SlideSound is its settings screen).
// That program is not in this repository. This one only records that it was started, as the line
// "SlideSoundService started" (then its arguments, if any) appended to the file named by WINCE_LOG,
// and exits.
using System;
using System.IO;

namespace SlideSoundService {
	static class Program {
		static void Main(string[] args) {
			string log = Environment.GetEnvironmentVariable("WINCE_LOG");
			if (!string.IsNullOrEmpty(log)) {
				string line = "SlideSoundService started";
				if (args.Length > 0) {
					line += " " + string.Join(" ", args);
				}
				File.AppendAllText(log, line + "\n");
			}
		}
	}
}
