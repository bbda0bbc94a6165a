/*
 * Tests drive the settings form on a simulated device. Each test opens a Device and runs its body
 * on the device thread, where it seeds values under Form1.regKey and starts the form afresh
 * through Device.Start or Form1.Main. It then acts on the controls and checks the registry,
 * Form1's static fields, the dialogs noted and the WINCE_LOG lines. Start reruns Form1's type
 * initializer, so registry values written before it reach the static settings. Stored, Click and
 * Choose stand in for reading a saved value, a user's tick and a user's file choice.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// One registry, one WINCE_LOG and the form's static settings are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SlideSound.Tests
{
	public class Form1Tests
	{
		static object Stored(string name)
		{
			// An absent value gives null, which the tests use to show that nothing was written.
			return Registry.GetValue(Form1.regKey, name, null);
		}

		// A user's click on a check box: it toggles, then Click is raised.
		static void Click(CheckBox box)
		{
			// OnClick is protected, so it is reached by reflection; check boxes have no
			// PerformClick.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
		}

		// Answers the open-file dialog with name, as a user types it and presses Open.
		static Func<Form, bool> Choose(string name)
		{
			// The editable combo box serves as the file-name field, and the button captioned Open
			// confirms it. Returning true tells WatchDialogs not to close the dialog itself.
			return dialog => {
				Button open = null;
				foreach (Control c in dialog.Controls)
				{
					ComboBox box = c as ComboBox;
					if (box != null && box.DropDownStyle == ComboBoxStyle.DropDown)
						box.Text = name;
					if (c is Button && c.Text == "Open")
						open = (Button) c;
				}
				open.PerformClick();
				return true;
			};
		}

		[Fact]
		public void OpenShowsStoredSettingsAndStartsTheService()
		{
			using (Device d = new Device())
				d.Run(() => {
					Registry.SetValue(Form1.regKey, "SlideOut", "/sounds/out.wav");
					Registry.SetValue(Form1.regKey, "PlaySounds", false);
					Registry.SetValue(Form1.regKey, "RunApps", true);
					File.WriteAllText(Path.Combine(d.Windows, "Startup/SlideSoundService.lnk"), "");
					// Rerunning the type initializer makes the static settings reread the values
					// just written, since Main is called directly here rather than through Start.
					typeof(Form1).TypeInitializer.Invoke(null, null);
					string text = null, eventName = null;
					bool sounds = true, apps = false, startup = false;
					System.Windows.Forms.Timer look = new System.Windows.Forms.Timer();
					look.Interval = 200;
					// Main runs the message loop until the form closes. This tick runs inside that
					// loop after Load, stops its timer so it fires once, reads the controls and
					// closes the form so that Main returns.
					look.Tick += delegate {
						look.Stop();
						Form1 f = My.MyProject.Forms.Form1;
						text = f.TextBox1.Text;
						eventName = f.ComboBox1.Text;
						sounds = f.playSounds.Checked;
						apps = f.CheckBox2.Checked;
						startup = f.CheckBox1.Checked;
						f.Close();
					};
					look.Start();
					Form1.Main();
					Assert.Equal("/sounds/out.wav", text);
					Assert.Equal("SlideOut Sound", eventName);
					Assert.False(sounds);
					Assert.True(apps);
					Assert.True(startup);
					// The service start is logged by another process, so LogLines waits up to 10 s
					// for it.
					Assert.Contains("SlideSoundService started", d.LogLines("SlideSoundService started"));
				});
		}

		[Fact]
		public void OpenWithoutTheServiceSaysSoAndDefaultsHold()
		{
			using (Device d = new Device())
				d.Run(() => {
					// Without the service program, the test expects a single message box and all
					// the defaults.
					File.Delete(Path.Combine(d.Windows, "SlideSoundService.exe"));
					Form1 f = d.Start();
					Assert.Equal(new[] { "MessageBoxForm" }, d.Dialogs.ToArray());
					Assert.Equal(@"\Windows\Alarm4.wav", f.TextBox1.Text);
					Assert.True(f.playSounds.Checked);
					Assert.False(f.CheckBox2.Checked);
					Assert.False(f.CheckBox1.Checked);
				});
		}

		[Fact]
		public void ChoosingAnEventShowsItsPathAndFilter()
		{
			using (Device d = new Device())
				d.Run(() => {
					Registry.SetValue(Form1.regKey, "SlideIn", "/sounds/in.wav");
					Registry.SetValue(Form1.regKey, "SlideInApp", "/apps/in.exe");
					Form1 f = d.Start();
					// Rows by index follow the saves checked later: 0 and 1 are the slide-out and
					// slide-in sounds, 2 and 3 the slide-out and slide-in apps. Only rows 1 and 3
					// have stored values; the rest show defaults.
					string[][] expected = {
						new[] { "Sound:", "Play", @"\Windows\Alarm4.wav", "Wav Files|*.wav" },
						new[] { "Sound:", "Play", "/sounds/in.wav", "Wav Files|*.wav" },
						new[] { "App:", "Test", @"\Windows\calc.exe", "Apps|*.exe;*.lnk" },
						new[] { "App:", "Test", "/apps/in.exe", "Apps|*.exe;*.lnk" },
					};
					// Counting down makes each assignment differ from the one before, so the
					// selection handler runs for every row.
					for (int i = 3; i >= 0; i--)
					{
						f.ComboBox1.SelectedIndex = i;
						Assert.Equal(expected[i], new[] { f.Label1.Text, f.Button1.Text, f.TextBox1.Text, f.OpenFileDialog1.Filter });
						// Set stays disabled after a selection, because no path has been typed
						// yet.
						Assert.False(f.Button2.Enabled);
					}
				});
		}

		[Fact]
		public void SetSavesTheTypedPathOfTheChosenEvent()
		{
			using (Device d = new Device())
				d.Run(() => {
					Form1 f = d.Start();
					f.ComboBox1.SelectedIndex = 2;
					f.TextBox1.Text = "/no/such/app.exe";
					// Typing a path enables Set, and saving it disables Set again.
					Assert.True(f.Button2.Enabled);
					f.Button2.PerformClick();
					Assert.Equal("/no/such/app.exe", Stored("SlideOutApp"));
					Assert.Equal("/no/such/app.exe", Form1.slideOutApp);
					// Only the chosen event's value is written; the other events stay absent.
					Assert.Null(Stored("SlideOut"));
					Assert.False(f.Button2.Enabled);
				});
		}

		[Fact]
		public void BrowsingToAFileSavesItAtOnce()
		{
			using (Device d = new Device())
				d.Run(() => {
					string wav = Path.Combine(d.Windows, "in.wav");
					File.WriteAllText(wav, "RIFF");
					Form1 f = d.Start(Choose(wav));
					f.ComboBox1.SelectedIndex = 1;
					// PerformClick blocks in the modal open-file dialog until the watch timer
					// answers it with Choose.
					f.Button4.PerformClick();
					Assert.Equal(wav, f.TextBox1.Text);
					Assert.Equal(wav, Stored("SlideIn"));
					Assert.Equal(wav, Form1.slideInSound);
				});
		}

		[Fact]
		public void BrowsingToNoFileSavesNothing()
		{
			using (Device d = new Device())
				d.Run(() => {
					Form1 f = d.Start();
					f.ComboBox1.SelectedIndex = 1;
					// With no answer given, WatchDialogs closes the dialog, which acts as a
					// cancel.
					f.Button4.PerformClick();
					Assert.Contains("DialogForm", d.Dialogs);
					Assert.Null(Stored("SlideIn"));
					Assert.Equal(@"\Windows\Alarm4.wav", f.TextBox1.Text);
				});
		}

		[Fact]
		public void PlayPlaysTheStoredSoundOfTheChosenEvent()
		{
			using (Device d = new Device())
				d.Run(() => {
					string wav = Path.Combine(d.Windows, "in.wav");
					File.WriteAllText(wav, "RIFF\x24\0\0\0WAVE");
					Registry.SetValue(Form1.regKey, "SlideIn", wav);
					Form1 f = d.Start();
					f.ComboBox1.SelectedIndex = 1;
					// The typed path is never set, so the played file shows that Play reads the
					// stored setting, not the box.
					f.TextBox1.Text = "/typed/but/not/set.wav";
					f.Button1.PerformClick();
					Assert.Contains(d.LogLines("PlaySound"), l => l.StartsWith("PlaySound " + wav));
				});
		}

		[Fact]
		public void TestRunsTheProgramInTheBoxOrSaysItCannot()
		{
			using (Device d = new Device())
				d.Run(() => {
					// With the flag set, Load does not start the service. The logged start can
					// then come only from Test running app.exe, a copy of the service program.
					Registry.SetValue(Form1.regKey, "Running", true);
					string app = Path.Combine(d.Windows, "app.exe");
					File.Copy(Path.Combine(d.Windows, "SlideSoundService.exe"), app);
					Form1 f = d.Start();
					f.ComboBox1.SelectedIndex = 3;
					f.TextBox1.Text = app;
					f.Button1.PerformClick();
					Assert.Contains("SlideSoundService started", d.LogLines("SlideSoundService started"));
					Assert.Empty(d.Dialogs);
					f.TextBox1.Text = "/no/such/app.exe";
					f.Button1.PerformClick();
					// DoEvents lets the watch timer tick and note the message box.
					Application.DoEvents();
					Assert.Equal(new[] { "MessageBoxForm" }, d.Dialogs.ToArray());
				});
		}

		[Fact]
		public void OptionTicksAreSavedAtOnce()
		{
			using (Device d = new Device())
				d.Run(() => {
					Form1 f = d.Start();
					Click(f.playSounds);
					Click(f.CheckBox2);
					// The values are stored as the strings "False" and "True".
					Assert.Equal("False", Stored("PlaySounds"));
					Assert.Equal("True", Stored("RunApps"));
				});
		}

		[Fact]
		public void StartupTickWritesAndDeletesTheShortcut()
		{
			using (Device d = new Device())
				d.Run(() => {
					string lnk = Path.Combine(d.Windows, "Startup/SlideSoundService.lnk");
					Form1 f = d.Start();
					Click(f.CheckBox1);
					Assert.True(f.CheckBox1.Checked);
					Assert.Equal("00#\"\\Windows\\SlideSoundService.exe\"", File.ReadAllText(lnk));
					Click(f.CheckBox1);
					Assert.False(File.Exists(lnk));
				});
		}

		[Fact]
		public void ServiceButtonTogglesTheFlagAndStartsTheService()
		{
			using (Device d = new Device())
				d.Run(() => {
					Registry.SetValue(Form1.regKey, "Running", true);
					Form1 f = d.Start();
					// The flag was set, so the button starts as Stop, and the first click clears
					// the flag.
					f.Button6.PerformClick();
					Assert.Equal("False", Stored("Running"));
					Assert.Equal("Start SlideSound Service", f.Button6.Text);
					f.Button6.PerformClick();
					Assert.Equal("True", Stored("Running"));
					Assert.Equal("Stop SlideSound Service", f.Button6.Text);
					// Started once: by the button, not by Load, which found the flag set.
					d.LogLines("SlideSoundService started");
					// After the wait, the whole log must hold exactly one line, so a second start
					// would show.
					Thread.Sleep(1000);
					Assert.Equal(new[] { "SlideSoundService started" }, d.LogLines().ToArray());
				});
		}
	}
}
