/*
 * Tests Form1's registry tweaks against the sandboxed Device hives. xUnit builds a new instance
 * per test, so the constructor's Fresh call gives each test empty hives and an empty call log. A
 * test seeds values, opens the form through Open, uses check boxes, buttons, list boxes or menu
 * items, and reads the registry or the form back. Dispose releases the form and its notification
 * and clears WINCE_ROM_VERSION.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace PPC6700hack.Tests
{
	public class Form1Tests : IDisposable
	{
		static readonly RegistryKey HKLM = Registry.LocalMachine;
		static readonly RegistryKey HKCU = Registry.CurrentUser;
		const string Planner = @"Comm\ConnMgr\Planner\Settings";
		const string UserAgent = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\5.0\User Agent";
		const string Color = @"Software\Microsoft\Color";
		/// <summary>
		/// Set by Open; a test that reopens the form replaces it.
		/// </summary>
		Form1 form;

		public Form1Tests()
		{
			Device.Fresh();
		}

		public void Dispose()
		{
			if (form != null) {
				form.Notification1.Dispose();
				form.Dispose();
			}
			Environment.SetEnvironmentVariable("WINCE_ROM_VERSION", null);
		}

		// The form as Main builds it, on screen.
		Form1 Open()
		{
			form = new Form1();
			form.Show();
			Application.DoEvents();
			return form;
		}

		void Page(TabPage page)
		{
			// Switching tabs and pumping once lets the page's controls be laid out before they are
			// used.
			form.TabControl1.SelectedTab = page;
			Application.DoEvents();
		}

		// A tap on the box, as a click sets it (Mono raises CheckStateChanged only then).
		static void Check(CheckBox box, bool on)
		{
			box.CheckState = on ? CheckState.Checked : CheckState.Unchecked;
		}

		[Fact]
		public void OpensWithTheCurrentValuesLoaded()
		{
			// Values are written before Open, so these checks cover what loading reads.
			Device.Set(HKLM, @"Software\Microsoft\Inbox\Settings", "SMSNoSentMsg", 1);
			Device.Set(HKCU, @"Software\Microsoft\Terminal Server Client", "ServerPort", 3390);
			Device.Set(HKLM, @"Software\Microsoft\Internet Explorer\AboutURLs", "Home", "http://localhost/");
			Device.Set(HKLM, Color, "StartBarText", 0x0000FF);
			Device.Set(HKLM, UserAgent, "Platform", "Windows NT 5.1");
			Open();
			Assert.True(form.CheckBox1.Checked);
			Assert.Equal("3390", form.TextBox5.Text);
			Assert.Equal("http://localhost/", form.TextBox13.Text);
			// The stored colour value selects the list item "Red".
			Assert.Equal("Red", form.ListBox5.SelectedItem);
			// Nothing set: the device's default shows, and the designer's placeholder text goes.
			Assert.True(form.CheckBox23.Checked);
			Assert.False(form.CheckBox2.Checked);
			Assert.Equal("", form.TextBox6.Text);
			Assert.Equal(-1, form.ListBox1.SelectedIndex);
			// PIE as IE6 needs both of its values; loading writes none.
			Assert.False(form.CheckBox4.Checked);
			// Only Platform was seeded, and the check box stays off; loading leaves Version and
			// AniType unwritten.
			Assert.Null(Device.Get(HKLM, UserAgent, "Version"));
			Assert.Null(Device.Get(HKLM, @"System\GWE\Menu", "AniType"));
		}

		[Fact]
		public void OnOffTweaksWriteTheirValues()
		{
			Open();
			Check(form.CheckBox2, true);
			// Each state writes its own string to the same value.
			Assert.Equal("~GPRS!", Device.Get(HKLM, Planner, "SuspendResume"));
			Check(form.CheckBox2, false);
			Assert.Equal("GPRS_bye_if_device_off", Device.Get(HKLM, Planner, "SuspendResume"));
			Check(form.CheckBox4, true);
			Assert.Equal("MSIE 6.0", Device.Get(HKLM, UserAgent, "Version"));
			Assert.Equal("Windows NT 5.1", Device.Get(HKLM, UserAgent, "Platform"));
			// Off without an off value: the value goes, the device uses its own.
			Check(form.CheckBox3, true);
			Assert.Equal(60, Device.Get(HKLM, Planner, "CacheTime"));
			Check(form.CheckBox3, false);
			Assert.Null(Device.Get(HKLM, Planner, "CacheTime"));
			form.Dispose();
			Open();
			// Ticking CheckBox4 wrote both user agent values, so a new form loads it as checked.
			Assert.True(form.CheckBox4.Checked);
		}

		[Fact]
		public void UpdateWritesTheTextBoxBesideIt()
		{
			Open();
			Page(form.TabPage2);
			form.TextBox2.Text = "5";
			form.Button4.PerformClick();
			// Button4 stores the text as the integer 5. The GLYPHCACHE check shows the button
			// writes no other value.
			Assert.Equal(5, Device.Get(HKCU, @"ControlPanel\Keybd", "BacklightTimeout"));
			Assert.Null(Device.Get(HKLM, @"System\GDI\GLYPHCACHE", "limit"));
			Page(form.TabPage7);
			form.TextBox15.Text = @"\Storage Card\Cache";
			form.Button15.PerformClick();
			Assert.Equal(@"\Storage Card\Cache", Device.Get(HKCU, @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Cache"));
			// An empty field removes the value.
			Page(form.TabPage3);
			form.TextBox5.Text = "";
			form.Button2.PerformClick();
			Assert.Null(Device.Get(HKCU, @"Software\Microsoft\Terminal Server Client", "ServerPort"));
			// ValueCount 0 confirms the empty field removed the value and wrote nothing else under
			// the key.
			Assert.Equal(0, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Terminal Server Client").ValueCount);
		}

		[Fact]
		public void ANumberFieldRefusesText()
		{
			Open();
			Page(form.TabPage3);
			string shown = null;
			// The refusal shows a modal dialog and PerformClick waits until it closes. The timer,
			// ticking in that dialog's message loop, records the title of the other open form and
			// closes it.
			Timer dismiss = new Timer();
			dismiss.Interval = 100;
			dismiss.Tick += delegate {
				foreach (Form f in Application.OpenForms)
					if (f != form) {
						shown = f.Text;
						f.Close();
						dismiss.Stop();
						return;
					}
			};
			dismiss.Start();
			form.TextBox8.Text = "wide";
			form.Button8.PerformClick();
			dismiss.Stop();
			Assert.NotNull(shown);
			// Besides the dialog, nothing is written.
			Assert.Null(Device.Get(HKLM, @"System\GWE", "cyHScr"));
		}

		[Fact]
		public void ColourListsWriteTheColourTheItemNames()
		{
			Open();
			Page(form.TabPage5);
			form.ListBox5.SelectedIndex = 2;
			form.ListBox2.SelectedIndex = 2;
			// Index 2 gives different values in the two lists, so each list maps its own item
			// names to colours.
			Assert.Equal(0x0000FF, Device.Get(HKLM, Color, "StartBarText"));
			Assert.Equal(0xFF0000, Device.Get(HKLM, Color, "StartMenuText"));
		}

		[Fact]
		public void ResetToDefaultsWritesEachDefault()
		{
			Open();
			Check(form.CheckBox23, false);
			Check(form.CheckBox3, true);
			form.TextBox5.Text = "4000";
			form.Button2.PerformClick();
			// MenuItem6 writes each default, removes values with no default, and reloads the
			// controls.
			form.MenuItem6.PerformClick();
			Assert.Equal(6, Device.Get(HKLM, @"System\GWE\Menu", "AniType"));
			Assert.Equal(3389, Device.Get(HKCU, @"Software\Microsoft\Terminal Server Client", "ServerPort"));
			Assert.Null(Device.Get(HKLM, Planner, "CacheTime"));
			Assert.True(form.CheckBox23.Checked);
			Assert.False(form.CheckBox3.Checked);
			Assert.Equal("3389", form.TextBox5.Text);
		}

		[Fact]
		public void MenuCommands()
		{
			Open();
			form.MenuItem3.PerformClick();
			// The device layer logs each call to the file named by WINCE_LOG.
			Assert.Equal(new[] { "KernelIoControl IOCTL_HAL_REBOOT" }, File.ReadAllLines(Device.Log));

			form.MenuItem4.PerformClick();
			// Without WINCE_ROM_VERSION the version cannot be read, and the notification says so.
			Assert.Equal("The ROM version could not be read.", form.Notification1.Text);
			Environment.SetEnvironmentVariable("WINCE_ROM_VERSION", "5.1.1700 (Build 14847.2.0.0)");
			form.MenuItem4.PerformClick();
			Assert.Equal("ROM version: 5.1.1700 (Build 14847.2.0.0)", form.Notification1.Text);
			Assert.True(form.Notification1.Visible);

			form.MenuItem5.PerformClick();
			Assert.Equal(form.Text + " 1.0.0", form.Notification1.Text);

			form.MenuItem9.PerformClick();
			// MenuItem9 hides the form and shows the tray icon.
			Assert.False(form.Visible);
			Assert.True(form.notifyIcon1.Visible);
			// A tap on the icon (under Xvfb there is no tray to tap).
			typeof(OpenNETCF.Windows.Forms.NotifyIcon).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form.notifyIcon1, new object[] { EventArgs.Empty });
			Assert.True(form.Visible);
			Assert.False(form.notifyIcon1.Visible);

			form.MenuItem2.PerformClick();
			Application.DoEvents();
			// MenuItem2 hides the form; DoEvents lets that take effect first.
			Assert.False(form.Visible);
		}
	}
}
