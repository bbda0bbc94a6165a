// Stand-in for the icons inside the programs of a Windows CE device, as coredll.dll's
// ExtractIconEx and DestroyIcon hand them out (stubs/native/shell.c forwards those calls here).
// The icons of a program are .ico files in the folder WINCE_ICONS/<program file name>/, each
// named after its resource ID (e.g. WINCE_ICONS/calendar.exe/101.ico); the program's folder and
// file name match without regard to case. An icon handle is a libgdiplus bitmap, the kind
// System.Drawing's Icon.FromHandle reads under Mono.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace WinCE.Native
{
	public static class ShellIcons
	{
		// SM_CXICON and SM_CXSMICON of a QVGA device.
		const int LargeSize = 32;
		const int SmallSize = 16;

		[DllImport("gdiplus.dll")]
		static extern int GdipDisposeImage(IntPtr image);

		// The icon files of a program, by ascending resource ID.
		static List<KeyValuePair<int, string>> IconsOf(string program)
		{
			List<KeyValuePair<int, string>> icons = new List<KeyValuePair<int, string>>();
			string root = Environment.GetEnvironmentVariable("WINCE_ICONS");
			if (String.IsNullOrEmpty(root) || program == null || !Directory.Exists(root))
				return icons;
			string name = program.Substring(program.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			foreach (string dir in Directory.GetDirectories(root))
			{
				if (!String.Equals(Path.GetFileName(dir), name, StringComparison.OrdinalIgnoreCase))
					continue;
				foreach (string file in Directory.GetFiles(dir, "*.ico"))
				{
					int id;
					if (Int32.TryParse(Path.GetFileNameWithoutExtension(file), out id))
						icons.Add(new KeyValuePair<int, string>(id, file));
				}
			}
			icons.Sort(delegate(KeyValuePair<int, string> a, KeyValuePair<int, string> b) { return a.Key.CompareTo(b.Key); });
			return icons;
		}

		// The number of icons in the program (file: its UTF-8 name).
		public static int Count(IntPtr file)
		{
			return IconsOf(Marshal.PtrToStringAnsi(file)).Count;
		}

		// A new icon handle for the icon at index (0, 1, ...) or, for a negative index, with resource
		// ID -index; IntPtr.Zero when there is none.
		public static IntPtr Extract(IntPtr file, int index, int large)
		{
			List<KeyValuePair<int, string>> icons = IconsOf(Marshal.PtrToStringAnsi(file));
			string path = null;
			if (index >= 0 && index < icons.Count)
				path = icons[index].Value;
			foreach (KeyValuePair<int, string> icon in icons)
				if (index < 0 && icon.Key == -index)
					path = icon.Value;
			if (path == null)
				return IntPtr.Zero;
			int size = large != 0 ? LargeSize : SmallSize;
			// The device scales an icon to the system size when the file holds no such image.
			using (Icon icon = new Icon(path, size, size))
			using (Bitmap image = icon.ToBitmap())
			using (Bitmap bitmap = new Bitmap(image, size, size))
				return bitmap.GetHicon();
		}

		// Frees a handle from Extract; 1 on success, 0 otherwise.
		public static int Destroy(IntPtr handle)
		{
			return handle != IntPtr.Zero && GdipDisposeImage(handle) == 0 ? 1 : 0;
		}
	}
}
