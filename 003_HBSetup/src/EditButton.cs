/*
 * Hosts the HwButton record and the EditButton form, which edits one numbered HButton slot given
 * by btn. LoadBtn must run after btn is set: it resolves which hardware key points at this slot's
 * shortcut, builds the pick list of programs from Start Menu folders and shortcuts, reloads the
 * slot's chosen items and flags from HKCU\Software\HButton\Button{btn}, and fills the controls.
 * The list buttons edit selected_apps in memory only. OK calls SaveBtn, which writes items and
 * flags back and then rewrites the HKLM shell key values when the hardware key choice changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace HBSetup
{
	/// <summary>
	/// One hardware key found under HKLM Software\Microsoft\Shell\Keys: its subkey name, display
	/// name, the command in its Default value and an optional icon bitmap.
	/// </summary>
	public class HwButton {
		public string id,name,file;
		public Bitmap ico;
		public HwButton(string _id,string _name,string _file,Bitmap _ico) { id=_id; name=_name; file=_file; ico=_ico; }
	}
    public partial class EditButton : System.Windows.Forms.Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private Label Title;
        private DataGrid dataGrid1;
        private CheckBox cycle;
        private CheckBox notfirst;
        private ListBox lbApp;
        private Button bremove;
        private Button bdown;
        private Button bup;
        private ComboBox cbApp;
        private Button badd;
        /// <summary>
        /// Every program the user can pick in cbApp, rebuilt by makelist(null, ...).
        /// </summary>
        private List<App> apps = new List<App>();
        /// <summary>
        /// The slot's ordered items, bound to lbApp and written by SaveBtn as Item0..ItemN-1.
        /// </summary>
        private List<App> selected_apps = new List<App>();
        private Label hwName;
        private PictureBox hwIco;
        private Button hwNext;
        private Label label1;
        /// <summary>
        /// Folders already scanned by makelist, so a shortcut that points back to a scanned folder
        /// does not recurse again.
        /// </summary>
        private List<string> checkedFolders = new List<string>();
		/// <summary>
		/// Slot number used in every registry path and shortcut name; set before LoadBtn.
		/// </summary>
		public int btn;
		/// <summary>
		/// Static, so the HKLM scan runs once per process and all forms share it; index 0 is always
		/// the "-not assigned-" entry with an empty id.
		/// </summary>
		private static List<HwButton> hwButtons = new List<HwButton>();
		/// <summary>
		/// Indexes into hwButtons: oldHW is the key that pointed at this slot when loaded, actualHW
		/// the one now chosen.
		/// </summary>
		private int actualHW,oldHW;

        public EditButton()
        {
            InitializeComponent();
        }

		public void SetHW(int i) {
			hwName.Text=hwButtons[i].name;
			hwIco.Image=hwButtons[i].ico;
		}

        public void SaveBtn()
        {
            // Each item i is stored as three values (Item{i}, Item{i}_name, Item{i}_param) plus
            // the count NItems; fillList reads only NItems entries, so values left over from a
            // longer earlier list are ignored.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\HButton\\Button"+btn);
            int i;
            for (i = 0; i < selected_apps.Count; i++)
            {
                rk.SetValue("Item" + i, selected_apps[i].filename);
                rk.SetValue("Item" + i+"_name", selected_apps[i].name);
                rk.SetValue("Item" + i + "_param", selected_apps[i].param);
            }            
            rk.SetValue("NItems", selected_apps.Count);

            // Bit 1 is cycle and bit 2 is notify on first; value is 0 or 1 before the addition, so
            // adding 2 equals setting that bit.
            int value = 0;
            if (cycle.Checked)
                value |= 1;
            if (notfirst.Checked)
                value = value + 2;

            rk.SetValue("flags", value);

			saveHwAssignment();
        }

        /// <summary>
        /// Placed at the front after sorting so these entries stay at indexes 0 to 8 in this order,
        /// ahead of the sorted programs.
        /// </summary>
        private void staticApps()
        {
            App app_none = new App("<None>", "","");
            App app_back = new App("<Back>", "#b", "");
            App app_clock = new App("<Clock>", "#c", "");
            App app_ok = new App("<Ok/Close>", "#o", "");
            App app_rotate_left = new App("<Rotate Left>", "#rl", "");
            App app_rotate_right = new App("<Rotate Right>", "#rr", "");
            App app_start = new App("<Start Menu>", "#w", "");
            App app_today = new App("<Today>", "#t", "");
            App app_quit = new App("<Quit>", "#q", "");
            apps.Insert(0, app_none);
            apps.Insert(1, app_back);
            apps.Insert(2, app_clock);
            apps.Insert(3, app_ok);
            apps.Insert(4, app_rotate_left);
            apps.Insert(5, app_rotate_right);
            apps.Insert(6, app_start);
            apps.Insert(7, app_today);
            apps.Insert(8, app_quit);      
        }

        /// <summary>
        /// A null or empty folder starts a full rebuild and binds the result to cbApp; any other
        /// folder is scanned recursively, adding .exe files and resolving .lnk shortcuts, with
        /// prefix put before each entry's display name.
        /// </summary>
        private void makelist(string folder, string prefix)
        {
            int i;
            if (folder == null || folder.Equals(""))
            {
                apps.Clear();
                System.Text.StringBuilder sbPath = new System.Text.StringBuilder(256, 256);
                if (SHGetSpecialFolderPath(IntPtr.Zero, sbPath, CSIDL_PROGRAMS, 0))
                {                   
                    // The Programs folder's parent is scanned so items directly in the Start Menu
                    // are found too; subfolders are reached by the recursion.
                    makelist(sbPath.ToString() + "\\..", "");
                }
                else
                {
                    makelist("\\windows\\start menu", "");
                }
                makelist("\\windows\\AppButtons", "");

                apps.Sort();
                staticApps();

                cbApp.DataSource = apps;
                return;
            }

            if (checkedFolders.Contains(folder)) return;

            checkedFolders.Add(folder);
            DirectoryInfo di = new DirectoryInfo(folder);
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles();
                for (i = 0; i < fis.Length; i++)
                {
                    // Display name is the file name without its extension.
                    string name = fis[i].Name.Substring(0, fis[i].Name.Length - fis[i].Extension.Length);
                    if (fis[i].Extension.Equals(".exe"))
                    {
						App new_file=new App(prefix + name, fis[i].FullName,"");
						if (!apps.Contains(new_file))
							apps.Add(new_file);		
                    }
                    else if (fis[i].Extension.Equals(".lnk"))
                    {
                        // Only the first line of the shortcut is read; the target starts right
                        // after the first '#'.
                        StreamReader SR = fis[i].OpenText();
                        string line = SR.ReadLine();
                        int start = line.IndexOf('#');
                        start++;
						// A ':' right after '#' keeps the shortcut file itself as the entry.
						if (line[start] == ':')
						{
							// special item
							App new_file=new App(prefix + name, fis[i].FullName,"");
							if (!apps.Contains(new_file))
								apps.Add(new_file);
						}
						else
						{
							int n=-1;
							if (line[start]=='"') { // quoted filename, end with "
								start++;
								n=line.IndexOf('"',start);
								if (n<0) { // no closing quote, keep the shortcut itself
									App link_file=new App(prefix + name, fis[i].FullName,"");
									if (!apps.Contains(link_file))
										apps.Add(link_file);
									continue;
								}
							}
							// Unquoted target ends at the first space or '?', whichever comes
							// first, or at line end; e.g. "20#\windows\foo.exe -s" gives start 3,
							// n at the space, filename "\windows\foo.exe".
							if (n<0) { // find out where the filename ends
								int n1 = line.IndexOf(' ', start);
								int n2 = line.IndexOf('?', start);
								if (n1 < 0 && n2 < 0) n = line.Length;
								else if (n1 < 0) n = n2;
								else if (n2 < 0) n = n1;
								else if (n1 < n2) n = n1;
								else n = n2;	// n is the position of the space, question mark or line end after the filename
							}
							string filename = line.Substring(start, n - start);
							string pars="";
							// Parameters follow when the filename ends in a space, or in a closing
							// quote followed by a space; && binds tighter than ||, so these are
							// the two alternatives.
							if (n < line.Length && line[n] == ' ' || n + 1 < line.Length && line[n] == '"' && line[n + 1] == ' ')
							{
								// there are parameters to the program
								if (n + 1 < line.Length && line[n] == '"' && line[n+1] == ' ')
									n++;
								// In the example above, pars becomes "-s"; a later '?' cuts the
								// parameters short.
								start = n + 1;
								n = line.IndexOf('?', start);
								if (n == -1) {
									// params until end of line
									pars = line.Substring(start);
								} else {
									// not just to the end of line, but to where the last question mark is
									pars = line.Substring(start, n - start);
								}
							}
							// A shortcut to a folder is expanded in place, its entries named
							// "shortcut - entry".
							DirectoryInfo dis = new DirectoryInfo(filename);
							if (dis.Exists)
							{
								makelist(filename, prefix + name + " - ");
							}
							else
							{
								App new_file=new App(prefix + name, filename,pars);
								if (!apps.Contains(new_file))
									apps.Add(new_file);
							}
						}
                    }
                }
                DirectoryInfo[] subfolders = di.GetDirectories();
                for (i = 0; i < subfolders.Length; i++)
                {
                    // Subfolder entries get no prefix.
                    makelist(subfolders[i].FullName, "");
                }
            }
        }

        private void fillList()
        {
            selected_apps.Clear();
            // Missing values read as empty strings so every one of the NItems entries still
            // becomes an App.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\HButton\\Button" + btn);
            
            int items = 0;
            if (rk.GetValue("NItems") != null)
                items = (int)rk.GetValue("NItems");

            for (int i = 0; i < items; i++)
            {
                string name = (string)rk.GetValue("Item" + i + "_name");
                if (name == null) name = "";
                string filename= (string)rk.GetValue("Item" + i);
                if (filename == null) filename = "";
                string pars = (string)rk.GetValue("Item" + i + "_param");
                if (pars == null) pars = "";
                selected_apps.Add(new App(name,filename,pars));
            }

            lbApp.DataSource = selected_apps;
        }

		/// <summary>
		/// Does nothing unless the chosen key changed; id "" (the placeholder) is skipped on both
		/// sides.
		/// </summary>
		public void saveHwAssignment()
		{
			// Has it changed?
			if (actualHW!=oldHW) {
				// First clean the one that was assigned
				String id = hwButtons[oldHW].id;
				if (id !="") {
					try {
						// Restores the old key from ResetCmd: a DWORD becomes Flags with an empty
						// Default, a string becomes Default with Flags 0, and no ResetCmd clears
						// both; the cached file is updated so later lookups in this process match.
						RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Shell\\Keys\\" + id);
						String filename="";
						if (rk.GetValue("ResetCmd") != null) {
							if (rk.GetValueKind("ResetCmd")==RegistryValueKind.DWord) {
								int flags=(int)rk.GetValue("ResetCmd");
								rk.SetValue("Default","");
								rk.SetValue("Flags",flags);
							} else {
								String resetcmd=(String)rk.GetValue("ResetCmd");
								rk.SetValue("Default",resetcmd);
								filename=resetcmd;
								rk.SetValue("Flags",0);
							}
						} else {
							rk.SetValue("Default","");
							rk.SetValue("Flags",0);
						}
						hwButtons[oldHW].file=filename;
					} catch (Exception ex) {
						MessageBox.Show(ex.Message);            
					}
				}
				// Now assign this one
				id = hwButtons[actualHW].id;
				if (id !="") {
					try {
						RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Shell\\Keys\\" + id);
						// Points the chosen key at the quoted shortcut
						// "<Programs>\HButton\HButton{btn}.lnk", with the fixed path as fallback
						// when the folder lookup fails.
						String prog_file="\\windows\\start menu\\Programs";
						System.Text.StringBuilder sbPath = new System.Text.StringBuilder(256, 256);
						if (SHGetSpecialFolderPath(IntPtr.Zero, sbPath, CSIDL_PROGRAMS, 0))
							prog_file=sbPath.ToString();
						prog_file=prog_file+"\\HButton\\HButton"+btn+".lnk";
						rk.SetValue("Default","\""+prog_file+"\"");
						rk.SetValue("Flags",0);		
						hwButtons[actualHW].file=prog_file;
					} catch (Exception ex) {
						MessageBox.Show(ex.Message);            
					}
				}
			}
		}

		public void checkHWAssigment()
		{
			// Runs the scan only when the cache is empty; a key that throws is skipped, and a
			// failing icon read leaves ico null.
			if (hwButtons.Count==0) {
				hwButtons.Add(new HwButton("","-not assigned-","",null));
				RegistryKey rk=Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Shell\\Keys");
				String[] keys=rk.GetSubKeyNames();
				for (int i=0; i<keys.Length; i++) {
					try {
						String id=keys[i];
						RegistryKey rks=rk.OpenSubKey(id);
						String name=(String)rks.GetValue("Name");
						Bitmap ico=null;
						String file="";
						Object filemaybe=rks.GetValue("Default");
						if (filemaybe!=null) {
							file=(String)filemaybe;
						}
						try {
							Icon iconmaybe=null;
							String iconfile=(String)rks.GetValue("Icon");
							if (iconfile!=null) {
								// Icon values look like "file,-100": skipping two characters after
								// the comma yields 100, passed as the index.
								int idx=iconfile.IndexOf(",");
								if (idx==-1) {
									iconmaybe=ExtractIconFromExe(iconfile,false,0);
								} else {
									int intval=Convert.ToInt32(iconfile.Substring(idx+2));
									iconmaybe=ExtractIconFromExe(iconfile.Substring(0,idx),false,intval);
								}
							}
							if (iconmaybe!=null) {
								ico=GetBitmap(iconmaybe);
							}
						} catch (Exception) {}
						hwButtons.Add(new HwButton(id,name,file,ico));
					} catch (Exception) {}
				}
			}
		}

		/// <summary>
		/// The last key whose command contains this slot's shortcut name wins; with no match oldHW
		/// keeps its previous value, 0 on a new form, the placeholder.
		/// </summary>
		public void loadHwAssigment()
		{
			checkHWAssigment();
			for (int i=0; i<hwButtons.Count; i++) {
				if (hwButtons[i].file.IndexOf("HButton"+btn+".lnk")>-1) {
					oldHW=i;
				}
			}
			actualHW=oldHW;
			SetHW(actualHW);
		}

		public void LoadBtn()
		{
			Title.Text = "HButton " + btn;
			loadHwAssigment();
			makelist(null, "");
			fillList();
			RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\HButton\\Button" + btn);
			int value = 0;
			if (rk.GetValue("flags") != null)
				value = (int)rk.GetValue("flags");
			// Decodes the two flag bits written by SaveBtn.
			if ((value & 1) > 0)
				cycle.Checked = true;
			else
				cycle.Checked = false;
			if ((value & 2) > 0)
				notfirst.Checked = true;
			else
				notfirst.Checked = false;
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			SaveBtn();
			Close();
		}

		private void bdown_Click(object sender, EventArgs e)
		{
			// Skips when nothing is selected or the item is already last.
			int n = lbApp.SelectedIndex;
			if (n > -1 && n < selected_apps.Count - 1)
			{
				App item = selected_apps[n];
				selected_apps.RemoveAt(n);
				selected_apps.Insert((n + 1), item);
				// List<T> raises no change events, so the binding is cleared and reset to make
				// lbApp re-read the list.
				lbApp.DataSource = null;
				lbApp.DataSource = selected_apps;
				lbApp.Update();
				lbApp.SelectedIndex = n + 1;
			}
		}

		private void bup_Click(object sender, EventArgs e)
		{
			int n = lbApp.SelectedIndex;
			if (n > 0)
			{
				App item = selected_apps[n];
				selected_apps.RemoveAt(n);
				selected_apps.Insert((n - 1), item);
				lbApp.DataSource = null;
				lbApp.DataSource = selected_apps;
				lbApp.Update();
				lbApp.SelectedIndex = n - 1;
			}
		}

		private void bremove_Click(object sender, EventArgs e)
		{
			int n = lbApp.SelectedIndex;
			if (n >= 0)
			{
				selected_apps.RemoveAt(n);
				lbApp.DataSource = null;
				lbApp.DataSource = selected_apps;
				lbApp.Update();
			}
		}

		private void badd_Click(object sender, EventArgs e)
		{
			// Appends the combo box's current item; the same program may be added more than once.
			selected_apps.Add((App)cbApp.SelectedItem);
			lbApp.DataSource = null;
			lbApp.DataSource = selected_apps;
			lbApp.Update();
		}

		private const int CSIDL_PROGRAMS = 2;
		/// <summary>
		/// Extract Large or Small Icon from File by the Icon Index
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern int ExtractIconEx(string szFileName, int nIconIndex, IntPtr[] phiconLarge,  IntPtr[] phiconSmall, uint nIcons);
		[DllImport("coredll.dll", SetLastError = true)]
		private static extern int DestroyIcon(IntPtr hIcon);
		[DllImport("coredll.dll")]
		internal static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, System.Text.StringBuilder lpszPath, int nFolder, int fCreate);
		
		/// <summary>
		/// Extract Large or Small Icon from File by the Icon Index
		/// </summary>
		/// <param name="file">Programmfile or Dll</param>
		/// <param name="large">true for larg icon, flase for small icons</param>
		/// <param name="n">index of the icon, starting by 0</param>
		/// <returns>icon</returns>
		public static Icon ExtractIconFromExe(string file, bool large, int n)
		{
			int readIconCount = 0;
			IntPtr[] hDummy = new IntPtr[1]{IntPtr.Zero};
			IntPtr[] hIconEx = new IntPtr[1]{IntPtr.Zero};
			try
			{
				// A positive index is negated; ExtractIconEx treats a negative index as a resource
				// id, so "file,-100" loads resource 100.
				if (n>0) n=-n;
				if (large)
					readIconCount = ExtractIconEx(file, n,hIconEx, hDummy, 1);
				else
					readIconCount = ExtractIconEx(file, n,hDummy, hIconEx, 1);

				// The icon is cloned before finally destroys the native handle; a returned Icon
				// owns its own copy.
				if (readIconCount > 0 && hIconEx[0] != IntPtr.Zero)
				{
					// Get first icon
					return (Icon)Icon.FromHandle(hIconEx[0]).Clone();
				}
				else // No icon found
					return null;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not extract icon", ex);
			}
			finally
			{
				// Release resources
				foreach (IntPtr ptr in hIconEx)
					if (ptr != IntPtr.Zero)
						DestroyIcon(ptr);

				foreach (IntPtr ptr in hDummy)
					if (ptr != IntPtr.Zero)
						DestroyIcon(ptr);
			}
		}

		/// <summary>
		/// Draws the icon on a white bitmap of the same size, so transparent pixels show white.
		/// </summary>
		public Bitmap GetBitmap(Icon icon)
		{
			Bitmap bitmap = new Bitmap(icon.Width,icon.Height);
			Graphics g = Graphics.FromImage(bitmap);
			SolidBrush white = new SolidBrush(Color.White);
			g.FillRectangle(white, 0, 0,icon.Width,icon.Height);
			g.DrawIcon(icon,0,0);
			g.Dispose();
			return bitmap;
		}


		private void hwNext_Click(object sender, EventArgs e)
		{
			// Steps backward through hwButtons, wrapping from 0 to the last entry.
			actualHW--;
			if (actualHW<0) actualHW=hwButtons.Count-1;
			SetHW(actualHW);
		}

		private void hwPrev_Click(object sender, EventArgs e)
		{
			// Steps forward, wrapping from the last entry to 0.
			actualHW++;
			if (actualHW>=hwButtons.Count) actualHW=0;
			SetHW(actualHW);
		}
    }
}
