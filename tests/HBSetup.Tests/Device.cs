using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using HBSetup;
using Microsoft.Win32;
using Tests.Shared;
using Xunit;

// The forms share a static key list and the registry, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HBSetup.Tests
{
	/// <summary>
	/// A sandboxed device for the tests: both registry hives in a temporary folder, and a fresh
	/// start menu folder per test that the device stand-in reports as the Programs folder.
	/// </summary>
	static class Device
	{
		public const string ProgramsSetting = "WINCE_FOLDER_PROGRAMS";
		public const string IconsSetting = "WINCE_ICONS";
		static readonly string root = Path.Combine(Path.GetTempPath(), "HBSetup.Tests-" + Guid.NewGuid().ToString("N"));

		static Device()
		{
			string hklm = Path.Combine(root, "hklm");
			string home = Path.Combine(root, "home");
			RegistrySandbox.Use(hklm, home);
			Registry.CurrentUser.CreateSubKey("Software\\HButton").Close();
			Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Shell\\Keys").Close();
			if (!Directory.Exists(Path.Combine(home, ".mono/registry/CurrentUser/software/hbutton"))
				|| !Directory.Exists(Path.Combine(hklm, "LocalMachine/software/microsoft/shell/keys")))
				throw new InvalidOperationException("the registry is not sandboxed");
		}

		/// <summary>
		/// Empties both registry trees the program uses, forgets the keys a former form read, and
		/// returns a new folder holding "start menu/Programs", which is set as the Programs folder.
		/// </summary>
		public static string Fresh()
		{
			Registry.CurrentUser.DeleteSubKeyTree("Software\\HButton", false);
			Registry.LocalMachine.DeleteSubKeyTree("Software\\Microsoft\\Shell\\Keys", false);
			Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Shell\\Keys").Close();
			((IList) typeof(EditButton).GetField("hwButtons", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			string dir = Path.Combine(root, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "start menu", "Programs"));
			Environment.SetEnvironmentVariable(ProgramsSetting, Path.Combine(dir, "start menu", "Programs"));
			Environment.SetEnvironmentVariable(IconsSetting, Path.Combine(dir, "icons"));
			return dir;
		}

		/// <summary>
		/// Gives the program (by file name) a 16x16 icon with the resource ID, all one colour.
		/// </summary>
		public static void Icon(string dir, string program, int id)
		{
			string path = Path.Combine(dir, "icons", program, id + ".ico");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (BinaryWriter w = new BinaryWriter(System.IO.File.Create(path))) {
				w.Write((short) 0); w.Write((short) 1); w.Write((short) 1);
				w.Write((byte) 16); w.Write((byte) 16); w.Write((short) 0); w.Write((short) 1); w.Write((short) 32);
				w.Write(40 + 16 * 16 * 4 + 16 * 4); w.Write(22);
				w.Write(40); w.Write(16); w.Write(32); w.Write((short) 1); w.Write((short) 32);
				w.Write(0); w.Write(16 * 16 * 4 + 16 * 4); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
				for (int i = 0; i < 16 * 16; i++)
					w.Write(unchecked((int) 0xFFCC2020));
				w.Write(new byte[16 * 4]);
			}
		}

		public static string File(string dir, string path, string text)
		{
			string full = Path.Combine(dir, path);
			Directory.CreateDirectory(Path.GetDirectoryName(full));
			System.IO.File.WriteAllText(full, text);
			return full;
		}

		public static RegistryKey Button(int btn)
		{
			return Registry.CurrentUser.CreateSubKey("Software\\HButton\\Button" + btn);
		}

		public static RegistryKey Key(string id)
		{
			return Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Shell\\Keys\\" + id);
		}

		/// <summary>
		/// The editor as Main builds it, shown.
		/// </summary>
		public static EditButton Open(int btn)
		{
			EditButton form = new EditButton();
			form.btn = btn;
			form.LoadBtn();
			form.Show();
			return form;
		}

		/// <summary>
		/// Runs the program's Main; once its form is up, check gets it, then it is closed.
		/// </summary>
		public static void RunMain(string[] args, Action<Form> check)
		{
			ExceptionDispatchInfo failure = null;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				timer.Stop();
				Form form = Application.OpenForms[0];
				try {
					check(form);
				} catch (Exception e) {
					failure = ExceptionDispatchInfo.Capture(e);
				}
				if (!form.IsDisposed)
					form.Close();
			};
			timer.Start();
			try {
				typeof(EditButton).Assembly.EntryPoint.Invoke(null, new object[] { args });
			} finally {
				timer.Dispose();
			}
			if (failure != null)
				failure.Throw();
		}

		public static T Get<T>(Form form, string name) where T : Control
		{
			return (T) form.Controls[name];
		}

		/// <summary>
		/// A field of an App entry (name, filename or param).
		/// </summary>
		public static string Of(object app, string field)
		{
			return (string) app.GetType().GetField(field).GetValue(app);
		}
	}
}
