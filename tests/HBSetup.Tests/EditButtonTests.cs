/*
 * Drives the HButton editor form through its controls and menu on the sandboxed device that Device
 * sets up. xUnit builds a new instance for each test, so the field initializer gives every test
 * emptied registry trees and its own folder, and Dispose deletes that folder. Tests seed program
 * files, .lnk shortcuts and registry values for a button and for hardware keys. They then open the
 * editor through Main (RunMain) or directly (Device.Open), act on it, and assert on what the
 * controls show or on what OK or Cancel left in the registry. Menu item 0 is OK and item 1 is
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace HBSetup.Tests
{
	public class EditButtonTests : IDisposable
	{
		readonly string dir = Device.Fresh();

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The nine commands the editor lists ahead of any program; the program names follow in
		/// sorted order, so choice index 9 is the first program.
		/// </summary>
		static readonly string[] fixedCommands = { "<None>", "<Back>", "<Clock>", "<Ok/Close>", "<Rotate Left>", "<Rotate Right>", "<Start Menu>", "<Today>", "<Quit>" };

		/// <summary>
		/// Takes the names as the list shows them: ToString of each bound entry, in DataSource
		/// order.
		/// </summary>
		static List<string> Names(ListControl list)
		{
			List<string> names = new List<string>();
			foreach (object app in (System.Collections.IEnumerable) list.DataSource)
				names.Add(app.ToString());
			return names;
		}

		/// <summary>
		/// FindStringExact gives -1 for a name that is not listed, which clears the selection
		/// instead of failing, so a wrong name shows up only in a later assertion.
		/// </summary>
		static void Choose(ComboBox cbApp, string name)
		{
			cbApp.SelectedIndex = cbApp.FindStringExact(name);
		}

		static void Click(Form form, string button)
		{
			Device.Get<Button>(form, button).PerformClick();
		}

		[Fact]
		public void MainOpensButtonNWithItsChoicesAndStoredSequence()
		{
			Device.File(dir, "start menu/Programs/Notes.exe", "");
			// Games.exe sits directly in start menu, one level above Programs, and still appears
			// among the choices.
			Device.File(dir, "start menu/Games.exe", "");
			// A shortcut with a quoted target and parameters; it is listed under its file name,
			// Mail.
			Device.File(dir, "start menu/Programs/Mail.lnk", "21#\"/nowhere/tmail.exe\" -service SMS");
			RegistryKey rk = Device.Button(2);
			rk.SetValue("NItems", 2);
			rk.SetValue("Item0", "#t");
			rk.SetValue("Item0_name", "<Today>");
			rk.SetValue("Item1", "/nowhere/tmail.exe");
			rk.SetValue("Item1_name", "Mail");
			rk.SetValue("Item1_param", "-service SMS");
			// flags 2 leaves cycle unchecked and notfirst checked; with flags 3 checking both in
			// the OK test, cycle is bit 1 and notfirst bit 2.
			rk.SetValue("flags", 2);
			Device.Key("40C1").SetValue("Name", "Side key");
			// Key 40C1 launches this button's shortcut, so the editor opens on that key and shows
			// its Name.
			Device.Key("40C1").SetValue("Default", "\"\\Programs\\HButton\\HButton2.lnk\"");

			Device.RunMain(new string[] { "2" }, delegate(Form form) {
				Assert.Equal("HButton 2", Device.Get<Label>(form, "Title").Text);
				List<string> choices = new List<string>(fixedCommands);
				choices.AddRange(new string[] { "Games", "Mail", "Notes" });
				Assert.Equal(choices, Names(Device.Get<ComboBox>(form, "cbApp")));
				Assert.Equal(new string[] { "<Today>", "Mail" }, Names(Device.Get<ListBox>(form, "lbApp")));
				Assert.False(Device.Get<CheckBox>(form, "cycle").Checked);
				Assert.True(Device.Get<CheckBox>(form, "notfirst").Checked);
				Assert.Equal("Side key", Device.Get<Label>(form, "hwName").Text);
			});
		}

		[Fact]
		public void SequenceIsEditedWithAddRemoveUpDown()
		{
			Device.File(dir, "start menu/Programs/Notes.exe", "");
			EditButton form = Device.Open(3);
			ComboBox cbApp = Device.Get<ComboBox>(form, "cbApp");
			ListBox lbApp = Device.Get<ListBox>(form, "lbApp");
			foreach (string name in new string[] { "Notes", "<Today>", "<Back>" }) {
				Choose(cbApp, name);
				Click(form, "badd");
			}
			// Index 2 is <Back>; moving it up gives Notes, <Back>, <Today>, and the selection
			// follows it to index 1.
			lbApp.SelectedIndex = 2;
			Click(form, "bup");
			Assert.Equal(new string[] { "Notes", "<Back>", "<Today>" }, Names(lbApp));
			Assert.Equal(1, lbApp.SelectedIndex);
			lbApp.SelectedIndex = 0;
			// Notes moves down to index 1 and the selection goes with it, so remove then takes
			// Notes and not the entry now at 0.
			Click(form, "bdown");
			Assert.Equal(new string[] { "<Back>", "Notes", "<Today>" }, Names(lbApp));
			Click(form, "bremove");
			Assert.Equal(new string[] { "<Back>", "<Today>" }, Names(lbApp));
			form.Dispose();
		}

		[Fact]
		public void ArrowStepsThroughEveryKeyWithItsNameAndIcon()
		{
			string camera = Device.File(dir, "Windows/camera.exe", "");
			Device.Icon(dir, "camera.exe", 100);
			Device.Key("40C1").SetValue("Name", "Camera");
			// The icon value pairs camera.exe with 100, matching the 100.ico that Device.Icon
			// wrote for it; Record has no Icon value.
			Device.Key("40C1").SetValue("Icon", camera + ", -100");
			Device.Key("40C2").SetValue("Name", "Record");
			EditButton form = Device.Open(1);
			Label hwName = Device.Get<Label>(form, "hwName");
			PictureBox hwIco = Device.Get<PictureBox>(form, "hwIco");
			// No key launches button 1 yet, so the editor starts on the unassigned entry.
			Assert.Equal("-not assigned-", hwName.Text);
			Dictionary<string, bool> seen = new Dictionary<string, bool>();
			// Three clicks visit Camera, Record and then wrap back to the unassigned entry; the
			// dictionary records for each whether an icon was shown.
			for (int i = 0; i < 3; i++) {
				Click(form, "hwNext");
				seen[hwName.Text] = hwIco.Image != null;
			}
			Assert.Equal(new Dictionary<string, bool> { { "Camera", true }, { "Record", false }, { "-not assigned-", false } }, seen);
			form.Dispose();
		}

		/// <summary>
		/// Key 40C1 (Camera) already launches button 4 and holds its own command in ResetCmd; 40C2
		/// (Record) launches voice.exe with Flags 8. The form is moved to Record and given two
		/// entries and both check boxes, so OK and Cancel give results that can be told apart.
		/// </summary>
		static EditButton OpenAssignedToCamera(string dir)
		{
			Device.File(dir, "start menu/Programs/Notes.exe", "");
			Device.Key("40C1").SetValue("Name", "Camera");
			Device.Key("40C1").SetValue("Default", "\"\\Programs\\HButton\\HButton4.lnk\"");
			Device.Key("40C1").SetValue("ResetCmd", "\\Windows\\camera.exe");
			Device.Key("40C2").SetValue("Name", "Record");
			Device.Key("40C2").SetValue("Default", "\\Windows\\voice.exe");
			Device.Key("40C2").SetValue("Flags", 8);
			EditButton form = Device.Open(4);
			while (Device.Get<Label>(form, "hwName").Text != "Record")
				Click(form, "hwNext");
			Choose(Device.Get<ComboBox>(form, "cbApp"), "Notes");
			Click(form, "badd");
			Choose(Device.Get<ComboBox>(form, "cbApp"), "<Start Menu>");
			Click(form, "badd");
			Device.Get<CheckBox>(form, "cycle").Checked = true;
			Device.Get<CheckBox>(form, "notfirst").Checked = true;
			return form;
		}

		[Fact]
		public void OkSavesTheSequenceAndMovesTheKeyToTheButton()
		{
			EditButton form = OpenAssignedToCamera(dir);
			form.Menu.MenuItems[0].PerformClick();

			Assert.True(form.IsDisposed);
			RegistryKey rk = Device.Button(4);
			Assert.Equal(2, rk.GetValue("NItems"));
			// A program entry stores its full path and an empty param; a fixed command such as
			// <Start Menu> stores a '#' code instead.
			Assert.Equal(Path.Combine(dir, "start menu", "Programs", "Notes.exe"), rk.GetValue("Item0"));
			Assert.Equal("Notes", rk.GetValue("Item0_name"));
			Assert.Equal("", rk.GetValue("Item0_param"));
			Assert.Equal("#w", rk.GetValue("Item1"));
			Assert.Equal("<Start Menu>", rk.GetValue("Item1_name"));
			Assert.Equal(3, rk.GetValue("flags"));
			// The key that loses the button gets its ResetCmd back as Default, and its Flags is
			// cleared.
			Assert.Equal("\\Windows\\camera.exe", Device.Key("40C1").GetValue("Default"));
			Assert.Equal(0, Device.Key("40C1").GetValue("Flags"));
			string programs = Environment.GetEnvironmentVariable(Device.ProgramsSetting);
			// The key that gains the button points, quoted, at HButton4.lnk under the Programs
			// folder the device reports, joined with backslashes, and its Flags 8 becomes 0.
			Assert.Equal("\"" + programs + "\\HButton\\HButton4.lnk\"", Device.Key("40C2").GetValue("Default"));
			Assert.Equal(0, Device.Key("40C2").GetValue("Flags"));
		}

		[Fact]
		public void CancelLeavesTheSequenceAndKeysAsTheyWere()
		{
			EditButton form = OpenAssignedToCamera(dir);
			form.Menu.MenuItems[1].PerformClick();

			Assert.True(form.IsDisposed);
			// Nothing was written: Fresh deleted the button key, and it still has neither NItems
			// nor flags.
			Assert.Null(Device.Button(4).GetValue("NItems"));
			Assert.Null(Device.Button(4).GetValue("flags"));
			Assert.Equal("\"\\Programs\\HButton\\HButton4.lnk\"", Device.Key("40C1").GetValue("Default"));
			Assert.Equal("\\Windows\\voice.exe", Device.Key("40C2").GetValue("Default"));
			Assert.Equal(8, Device.Key("40C2").GetValue("Flags"));
		}

		[Fact]
		public void MainOpensTheAboutScreenWhoseOkClosesIt()
		{
			Device.RunMain(new string[] { "about" }, delegate(Form form) {
				Assert.IsType<about>(form);
				Assert.Equal("HBUTTON", form.Controls["label1"].Text);
				form.Menu.MenuItems[0].PerformClick();
				Assert.True(form.IsDisposed);
			});
		}

		[Fact]
		public void ShortcutsGiveTheirTargetAndParameters()
		{
			string tools = Path.Combine(dir, "tools");
			Device.File(dir, "tools/Unzip.exe", "");
			// Quoted target: the quotes are dropped and the rest is the param, cut from '?' on, so
			// -a -b?x gives -a -b.
			Device.File(dir, "start menu/Programs/Quoted.lnk", "44#\"/Program Files/My App/app.exe\" -a -b?x");
			// Unquoted target with '?': the text from '?' on is cut and no param remains.
			Device.File(dir, "start menu/Programs/Plain.lnk", "19#/Windows/pword.exe?doc");
			// Unquoted target with a space: it splits at the space into target and param.
			Device.File(dir, "start menu/Programs/Spaced.lnk", "28#/Windows/tmail.exe -service SMS");
			// A target that is not a path, and one with an unclosed quote, leave the shortcut file
			// itself as the program.
			string special = Device.File(dir, "start menu/Programs/Clock.lnk", "13#:MSCLOCK");
			string open = Device.File(dir, "start menu/Programs/Open.lnk", "10#\"/Windows/x.exe");
			// A shortcut to a folder lists that folder's programs as "Tools - <name>" and not the
			// folder itself.
			Device.File(dir, "start menu/Programs/Tools.lnk", "20#" + tools);
			EditButton form = Device.Open(1);

			Dictionary<string, string> apps = new Dictionary<string, string>();
			foreach (object app in (System.Collections.IEnumerable) Device.Get<ComboBox>(form, "cbApp").DataSource)
				apps[app.ToString()] = Device.Of(app, "filename") + "|" + Device.Of(app, "param");
			Assert.Equal("/Program Files/My App/app.exe|-a -b", apps["Quoted"]);
			Assert.Equal("/Windows/pword.exe|", apps["Plain"]);
			Assert.Equal("/Windows/tmail.exe|-service SMS", apps["Spaced"]);
			Assert.Equal(special + "|", apps["Clock"]);
			Assert.Equal(open + "|", apps["Open"]);
			Assert.Equal(Path.Combine(tools, "Unzip.exe") + "|", apps["Tools - Unzip"]);
			Assert.False(apps.ContainsKey("Tools"));
			form.Dispose();
		}

		[Fact]
		public void ChoicesAreSortedByNameAndEachNameListedOnce()
		{
			// Same is found three times, in start menu, in Programs and as Same.lnk; only one
			// entry is kept, and it is the start menu file.
			string first = Device.File(dir, "start menu/Same.exe", "");
			Device.File(dir, "start menu/Programs/Same.exe", "");
			Device.File(dir, "start menu/Programs/beta.exe", "");
			Device.File(dir, "start menu/Programs/Alpha.exe", "");
			Device.File(dir, "start menu/Programs/Same.lnk", "12#/Windows/same.exe");
			EditButton form = Device.Open(1);

			ComboBox cbApp = Device.Get<ComboBox>(form, "cbApp");
			List<string> choices = new List<string>(fixedCommands);
			choices.AddRange(new string[] { "Alpha", "beta", "Same" });
			// Sorted without regard to case; an ordinal sort would put Same before beta.
			Assert.Equal(choices, Names(cbApp));
			// Index 11 is Same: nine fixed commands, then Alpha at 9 and beta at 10.
			Assert.Equal(first, Device.Of(((System.Collections.IList) cbApp.DataSource)[11], "filename"));
			form.Dispose();
		}

		/// <summary>
		/// Key 40C1 launches button 1 with Flags 9; the button is moved to no key and OK is
		/// pressed. The old key's Default is emptied, and its Flags becomes 5 when ResetCmd is the
		/// DWORD 5, or 0 when there is no ResetCmd.
		/// </summary>
		[Theory]
		[InlineData("dword", 5)]
		[InlineData("none", 0)]
		public void TheOldKeyGetsItsResetCommandBack(string resetCmd, int flags)
		{
			RegistryKey old = Device.Key("40C1");
			old.SetValue("Name", "Camera");
			old.SetValue("Default", "\"\\Programs\\HButton\\HButton1.lnk\"");
			old.SetValue("Flags", 9);
			if (resetCmd == "dword")
				old.SetValue("ResetCmd", 5, RegistryValueKind.DWord);
			EditButton form = Device.Open(1);
			// Step to the unassigned entry, so that button 1 is taken off every key.
			while (Device.Get<Label>(form, "hwName").Text != "-not assigned-")
				Click(form, "hwNext");
			form.Menu.MenuItems[0].PerformClick();

			Assert.Equal("", Device.Key("40C1").GetValue("Default"));
			Assert.Equal(flags, Device.Key("40C1").GetValue("Flags"));
		}

		[Fact]
		public void FailedProgramsLookupScansNoFurtherAndTheKeyFallsBack()
		{
			Device.File(dir, "start menu/Programs/Notes.exe", "");
			// "-": the device stand-in fails the lookup.
			Environment.SetEnvironmentVariable(Device.ProgramsSetting, "-");
			Device.Key("40C1").SetValue("Name", "Camera");
			EditButton form = new EditButton();
			form.btn = 1;
			Exception failure = null;
			// Bounded: a scan that does not stop would walk the whole file system.
			Thread thread = new Thread(delegate() {
				try {
					form.LoadBtn();
				} catch (Exception e) {
					failure = e;
				}
			});
			// A background thread lets the test process end even if the scan never returns; the
			// Join below fails the test after 30 seconds.
			thread.IsBackground = true;
			thread.Start();
			Assert.True(thread.Join(30000), "the scan did not stop");
			Assert.Null(failure);
			form.Show();
			// The failed lookup lists no program from the Programs folder.
			Assert.DoesNotContain("Notes", Names(Device.Get<ComboBox>(form, "cbApp")));
			// Button 1 starts unassigned, so one click selects Camera (40C1).
			Click(form, "hwNext");
			form.Menu.MenuItems[0].PerformClick();

			// With no Programs folder known, the shortcut path falls back to \windows\start
			// menu\Programs.
			Assert.Equal("\"\\windows\\start menu\\Programs\\HButton\\HButton1.lnk\"", Device.Key("40C1").GetValue("Default"));
		}
	}
}
