using System;
using System.Runtime.InteropServices;

namespace SlideSound {
	/// <summary>
	/// A WAV file played by the device. Play returns at once; the sound goes on in the background.
	/// </summary>
	public class Sound {
		private string m_fileName;

		private const int SND_ASYNC = 0x0001;
		private const int SND_FILENAME = 0x00020000;

		[DllImport("coredll.dll", CharSet = CharSet.Unicode)]
		private static extern int PlaySound(string szSound, IntPtr hMod, int flags);

		public Sound(string fileName) {
			m_fileName = fileName;
		}

		public void Play() {
			PlaySound(m_fileName, IntPtr.Zero, SND_FILENAME | SND_ASYNC);
		}
	}
}
