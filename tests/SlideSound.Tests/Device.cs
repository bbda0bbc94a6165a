using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SlideSound.Tests
{
	/// <summary>
	/// One start of the program on a fresh device: Run gives the test a thread of its own whose file
	/// system shows a temp folder as \Windows (holding Startup and the service stand-in), through a
	/// private mount namespace (root needed); the machine's own / stays untouched. The Mono registry
	/// of the whole test run sits in a temp folder, and the SlideSound key is cleared for each test.
	/// WINCE_LOG names a fresh log, where PlaySound and the service stand-in record their calls.
	/// </summary>
	sealed class Device : IDisposable
	{
		public readonly string Dir;
		public readonly string Root;
		public readonly string Windows;
		public readonly string Log;
		public readonly List<string> Dialogs = new List<string>();

		static Device()
		{
			// Mono writes the registry out lazily, even after the run ends: one folder, emptied at start.
			string dir = Path.Combine(Path.GetTempPath(), "slidesound-tests-registry");
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
			Environment.SetEnvironmentVariable("HOME", dir);
		}

		public Device()
		{
			Dir = Path.Combine(Path.GetTempPath(), "slidesound-" + Guid.NewGuid().ToString("N"));
			Root = Path.Combine(Dir, "root");
			Windows = Path.Combine(Root, "Windows");
			Directory.CreateDirectory(Path.Combine(Windows, "Startup"));
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SlideSoundService.exe"),
				Path.Combine(Windows, "SlideSoundService.exe"));
			Log = Path.Combine(Dir, "wince.log");
			Environment.SetEnvironmentVariable("WINCE_LOG", Log);
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\SlideSound", false);
		}

		/// <summary>
		/// The program as Main builds it, started afresh: the static settings are read again, and
		/// the form is shown, which runs its Load. Open dialogs are answered by answer, or closed.
		/// </summary>
		public Form1 Start(Func<Form, bool> answer = null)
		{
			typeof(Form1).TypeInitializer.Invoke(null, null);
			Form1 form = My.MyProject.Forms.Form1;
			WatchDialogs(form, answer);
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Every 100 ms, each open form but main is noted (its caption and text) and handed to
		/// answer; one that answer leaves is closed, so no modal dialog blocks the test.
		/// </summary>
		public void WatchDialogs(Form main, Func<Form, bool> answer)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
				{
					if (f == main || !f.Visible)
						continue;
					Dialogs.Add(f.GetType().Name);
					if (answer == null || !answer(f))
						f.Close();
				}
			};
			timer.Start();
		}

		public void Run(Action body)
		{
			Exception failure = null;
			Thread thread = new Thread(() => {
				try
				{
					EnterRoot();
					body();
				}
				catch (Exception e)
				{
					failure = e;
				}
				finally
				{
					foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
						f.Dispose();
				}
			});
			thread.Start();
			if (!thread.Join(TimeSpan.FromSeconds(60)))
				throw new TimeoutException("the test did not end within 60 s");
			if (failure != null)
				throw new Exception("on the device thread", failure);
		}

		/// <summary>The lines recorded in WINCE_LOG, waiting up to 10 s for one that starts with first.</summary>
		public List<string> LogLines(string first = null)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (true)
			{
				List<string> lines = File.Exists(Log) ? new List<string>(File.ReadAllLines(Log)) : new List<string>();
				if (first == null || lines.Exists(l => l.StartsWith(first)) || DateTime.Now > end)
					return lines;
				Thread.Sleep(100);
			}
		}

		public void Dispose()
		{
			// Only \Windows is a real folder under Root; the rest are empty mount points, which
			// exist as mounts only inside the test thread's namespace. Never delete them recursively.
			if (Directory.Exists(Windows))
				Directory.Delete(Windows, true);
			foreach (string entry in Directory.GetFileSystemEntries(Root))
			{
				try
				{
					if (Directory.Exists(entry))
						Directory.Delete(entry, false);
					else if (new FileInfo(entry).Length == 0)
						File.Delete(entry);
				}
				catch (IOException)
				{
				}
			}
			try
			{
				Directory.Delete(Root, false);
				if (File.Exists(Log))
					File.Delete(Log);
				Directory.Delete(Dir, false);
			}
			catch (IOException)
			{
			}
		}

		const int CLONE_NEWNS = 0x00020000;
		const ulong MS_BIND = 0x1000;
		const ulong MS_REC = 0x4000;
		const ulong MS_PRIVATE = 0x40000;

		[DllImport("libc", SetLastError = true)]
		static extern int unshare(int flags);
		[DllImport("libc", SetLastError = true)]
		static extern int mount(string source, string target, string type, ulong flags, IntPtr data);
		[DllImport("libc", SetLastError = true)]
		static extern int chroot(string path);
		[DllImport("libc", SetLastError = true)]
		static extern int chdir(string path);

		/// <summary>
		/// Gives this thread (and what it starts) its own mount namespace and root: Root, where each
		/// entry of the real / is bound in beside the temp Windows folder.
		/// </summary>
		void EnterRoot()
		{
			if (unshare(CLONE_NEWNS) != 0)
				throw new InvalidOperationException("unshare(CLONE_NEWNS) failed: errno " + Marshal.GetLastWin32Error() + " (the tests need root)");
			if (mount(null, "/", null, MS_REC | MS_PRIVATE, IntPtr.Zero) != 0)
				throw new InvalidOperationException("making / private failed: errno " + Marshal.GetLastWin32Error());
			foreach (string entry in Directory.GetFileSystemEntries("/"))
			{
				if (Path.GetFileName(entry) == "Windows")
					continue;
				string target = Path.Combine(Root, Path.GetFileName(entry));
				if (Directory.Exists(entry))
					Directory.CreateDirectory(target);
				else
					File.WriteAllText(target, "");
				if (mount(entry, target, null, MS_BIND | MS_REC, IntPtr.Zero) != 0)
					throw new InvalidOperationException("binding " + entry + " failed: errno " + Marshal.GetLastWin32Error());
			}
			if (chroot(Root) != 0 || chdir("/") != 0)
				throw new InvalidOperationException("chroot failed: errno " + Marshal.GetLastWin32Error());
		}
	}

	static class FormCollectionExtensions
	{
		public static IEnumerable<Form> Cast(this FormCollection forms)
		{
			foreach (Form f in forms)
				yield return f;
		}
	}
}
