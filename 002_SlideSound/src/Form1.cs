/*
 * Edits and saves the settings for SlideSoundService. Paths and flags live as values under one
 * registry key, with static fields mirroring the path values. ComboBox1's text picks one of four
 * slots (two sounds, two programs), and that text drives every handler: which path TextBox1 shows,
 * which registry value and field Set or the file dialog writes, and what Play/Test does. The Set
 * button is enabled only while the box differs from the stored path. The Running registry flag
 * decides whether loading the form launches the service executable, and Button6 toggles that flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualBasic;

namespace SlideSound {
	public partial class Form1 : Form {
		public bool running;
		public static string regKey = @"HKEY_LOCAL_MACHINE\Software\SlideSound\";
		/// <summary>
		/// These are read once when the class loads. A missing value falls back to the default
		/// shown, and a missing key gives null, which Convert.ToString turns into an empty string.
		/// </summary>
		public static string slideInSound = Convert.ToString(Registry.GetValue(regKey, "SlideIn", @"\Windows\Alarm4.wav"));
		public static string slideOutSound =  Convert.ToString(Registry.GetValue(regKey, "SlideOut", @"\Windows\Alarm4.wav"));
		public static string slideInApp = Convert.ToString(Registry.GetValue(regKey, "SlideInApp", @"\Windows\calc.exe"));
		public static string slideOutApp = Convert.ToString(Registry.GetValue(regKey, "SlideOutApp", @"\Windows\calc.exe"));
        public Form1() {
        	Load += Form1_Load;
        	
        	// Read before the form exists and used only in Form1_Load, so it holds the flag as it
        	// was when the form was built.
        	running = Convert.ToBoolean(Registry.GetValue(regKey, "Running", false));

            InitializeComponent();
        }
        
        public static void Main() {
        	Application.Run(My.MyProject.Forms.Form1);
        }

		void Form1_Load(object sender, EventArgs e)
		{
			TextBox1.Text = slideOutSound;
			// Puts the slot selector on the same slot whose path was just loaded into TextBox1.
			ComboBox1.Text = "SlideOut Sound";
			// The startup checkbox reflects only whether the shortcut file exists; its contents
			// are not checked.
			CheckBox1.Checked = File.Exists("\\Windows\\Startup\\SlideSoundService.lnk");
			// A missing PlaySounds value counts as on, and a missing RunApps value counts as off.
			playSounds.Checked = Convert.ToBoolean(Registry.GetValue(regKey, "PlaySounds", true));
			CheckBox2.Checked = Convert.ToBoolean(Registry.GetValue(regKey, "RunApps", false));
            // The service is launched only when the Running flag was false. If the launch throws,
            // a message box is shown instead of a crash.
            if (!running) {
                try {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = @"\Windows\SlideSoundService.exe";
                    psi.UseShellExecute = true;
                    Process.Start(psi);
                }
                catch {
                	Interaction.MsgBox("Couldn't start SlideSoundService.", MsgBoxStyle.OkOnly , null);
                }
			}
		}

		void Button4_Click(System.Object sender, EventArgs e)
		{
			// FileName is cleared first, so a cancelled dialog fails the File.Exists check and
			// nothing is saved.
			OpenFileDialog1.FileName = "";
			OpenFileDialog1.ShowDialog();
			if (File.Exists(OpenFileDialog1.FileName)) {
				TextBox1.Text = OpenFileDialog1.FileName;
				// A picked file is saved at once to both the registry and the matching field,
				// without waiting for Set.
				switch (ComboBox1.Text) {
					case "SlideOut Sound":
						Registry.SetValue(regKey, "SlideOut", TextBox1.Text);
						slideOutSound = TextBox1.Text;
						break;
					case "SlideIn Sound":
						Registry.SetValue(regKey, "SlideIn", TextBox1.Text);
						slideInSound = TextBox1.Text;
						break;
					case "SlideOut Program":
						Registry.SetValue(regKey, "SlideOutApp", TextBox1.Text);
						slideOutApp = TextBox1.Text;
						break;
					case "SlideIn Program":
						Registry.SetValue(regKey, "SlideInApp", TextBox1.Text);
						slideInApp = TextBox1.Text;
						break;
				}
				TextBox1.Text = OpenFileDialog1.FileName;
			}
		}

		/// <summary>
		/// Plays the stored path for the slot, not whatever is typed in TextBox1.
		/// </summary>
		public static void playIn() {
			new Sound(slideInSound).Play();
		}
		
		public static void playOut() {
			new Sound(slideOutSound).Play();
		}
		
		void Button1_Click(System.Object sender, EventArgs e)
		{
			// Sound slots play the saved path, but program slots launch TextBox1's text, so an
			// unsaved program path can be tested before Set is pressed.
			switch (ComboBox1.Text) {
				case "SlideOut Sound":
					playOut();
					break;
				case "SlideIn Sound":
					playIn();
					break;
				case "SlideOut Program":
					try {
	                    ProcessStartInfo psi = new ProcessStartInfo();
	                    psi.FileName = TextBox1.Text;
	                    psi.UseShellExecute = true;
	                    Process.Start(psi);
	                }
	                catch {
	                	Interaction.MsgBox("Couldn't run that application.", MsgBoxStyle.OkOnly , null);
	                }
					break;
				case "SlideIn Program":
					try {
	                    ProcessStartInfo psi = new ProcessStartInfo();
	                    psi.FileName = TextBox1.Text;
	                    psi.UseShellExecute = true;
	                    Process.Start(psi);
	                }
	                catch {
	                	Interaction.MsgBox("Couldn't run that application.", MsgBoxStyle.OkOnly , null);
	                }
					break;
			}
		}
		
		void Button6_Click(System.Object sender, EventArgs e)
		{
            // Checks the registry rather than the running field, so each click acts on the current
            // flag. The caption is set to the action the next click will perform.
            if ((Convert.ToBoolean(Registry.GetValue(regKey, "Running", false)) == false)) {
            	Button6.Text = "Stop SlideSound Service";
   				Registry.SetValue(regKey, "Running", true);
				try {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = @"\Windows\SlideSoundService.exe";
                    psi.UseShellExecute = true;
                    Process.Start(psi);
                }
                catch {
                	Interaction.MsgBox("Couldn't start SlideSoundService.", MsgBoxStyle.OkOnly , null);
                }
			} else {
            	Button6.Text = "Start SlideSound Service";
				// Stopping only writes the flag; no process is touched here.
				Registry.SetValue(regKey, "Running", false);
			}
		}
		
 		/// <summary>
 		/// Returns true only when opening, writing and closing the file all succeed; on any
 		/// exception it returns false.
 		/// </summary>
 		public bool SaveTextToFile(string strData, string FullPath, string ErrInfo = "")
        {
            bool bAns = false;
            StreamWriter objWriter;
            try {
                objWriter = new StreamWriter(FullPath);
                objWriter.Write(strData);
                objWriter.Close();
                bAns = true;
            }
            catch (Exception Ex) {
                ErrInfo = Ex.Message;
        	}
            return bAns;
        }
        
		void CheckBox1_Click(System.Object sender, EventArgs e)
		{
			// Unchecking deletes the startup shortcut. Checking writes a one-line text file naming
			// the service executable into the startup folder.
			if (CheckBox1.Checked == false) {
				File.Delete(@"\Windows\Startup\SlideSoundService.lnk");
			} else {
				SaveTextToFile("00#\"\\Windows\\SlideSoundService.exe\"", @"\Windows\Startup\SlideSoundService.lnk", "Error putting SlideSoundService in startup.");
			}
				
		}
		
		void ComboBox1_SelectedIndexChanged(System.Object sender, EventArgs e)
		{
			// Besides the label and caption, the dialog filter changes: sound slots accept .wav
			// files and program slots accept .exe or .lnk. Putting the stored path into TextBox1
			// fires TextChanged, which leaves Set disabled because the text now matches.
			switch (ComboBox1.Text) {
				case "SlideOut Sound":
					Label1.Text = "Sound:";
					Button1.Text="Play";
					TextBox1.Text =slideOutSound;
					OpenFileDialog1.Filter = "Wav Files|*.wav";
					break;
				case "SlideIn Sound":
					Label1.Text = "Sound:";
					Button1.Text="Play";
					TextBox1.Text = slideInSound;
					OpenFileDialog1.Filter = "Wav Files|*.wav";
					break;
				case "SlideOut Program":
					TextBox1.Text = slideOutApp;
					Label1.Text = "App:";
					Button1.Text = "Test";
					OpenFileDialog1.Filter = "Apps|*.exe;*.lnk";
					break;
				case "SlideIn Program":
					TextBox1.Text = slideInApp;
					Label1.Text = "App:";
					Button1.Text = "Test";
					OpenFileDialog1.Filter = "Apps|*.exe;*.lnk";
					break;
			}
		}

		void playSounds_CheckStateChanged(System.Object sender, EventArgs e)
		{
			Registry.SetValue(regKey, "PlaySounds", playSounds.Checked);	
		}

		void CheckBox2_CheckStateChanged(System.Object sender, EventArgs e)
		{
			Registry.SetValue(regKey, "RunApps", CheckBox2.Checked);	
		}

		void TextBox1_TextChanged(System.Object sender, EventArgs e)
		{
			// Set starts disabled and is enabled only when the text differs from the current
			// slot's stored path. If the combo text names no slot, it stays disabled.
			Button2.Enabled = false;
			switch (ComboBox1.Text) {
				case "SlideOut Sound":
					if (TextBox1.Text != slideOutSound) {
						Button2.Enabled = true;
					}
					break;
				case "SlideIn Sound":
					if (TextBox1.Text != slideInSound) {
						Button2.Enabled = true;
					}
					break;
				case "SlideOut Program":
					if (TextBox1.Text != slideOutApp) {
						Button2.Enabled = true;
					}
					break;
				case "SlideIn Program":
					if (TextBox1.Text != slideInApp) {
						Button2.Enabled = true;
					}
					break;
				}
		}

		void Button2_Click(System.Object sender, EventArgs e)
		{
			// Updates the registry and the field together, so later TextChanged comparisons and
			// playIn/playOut use the new path.
			switch (ComboBox1.Text) {
				case "SlideOut Sound":
					Registry.SetValue(regKey, "SlideOut", TextBox1.Text);
					slideOutSound = TextBox1.Text;
					break;
				case "SlideIn Sound":
					Registry.SetValue(regKey, "SlideIn", TextBox1.Text);
					slideInSound = TextBox1.Text;
					break;
				case "SlideOut Program":
					Registry.SetValue(regKey, "SlideOutApp", TextBox1.Text);
					slideOutApp = TextBox1.Text;
					break;
				case "SlideIn Program":
					Registry.SetValue(regKey, "SlideInApp", TextBox1.Text);
					slideInApp = TextBox1.Text;
					break;
				}
			Button2.Enabled = false;
		}
	}
}
