/*
 * Changes device settings by writing registry values. Each check box, text box and colour list on
 * the tab pages is tied to one or more entries of the Tweaks table. At start LoadTweaks reads
 * every entry into its control, with loading raised so that the change events this fires write
 * nothing back. After that, a check box or colour list writes its entries as soon as it changes,
 * and a text box writes only when its button is pressed. The Options menu resets every entry to
 * its Default, soft resets the device, shows the OS version or the program version, or hides the
 * form behind a tray icon.
 */
namespace PPC6700hack
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Microsoft.Win32;

    public partial class Form1 : Form
    {
        // Fields
        private Button _Button1;
        private Button _Button2;
        private Button _Button3;
        private Button _Button4;
        private Button _Button5;
        private Button _Button6;
        private Button _Button7;
        private Button _Button8;
        private Button _Button9;
        private Button _Button10;
        private Button _Button11;
        private Button _Button12;
        private Button _Button13;
        private Button _Button14;
        private Button _Button15;
        private Button _Button16;
        private Button _Button17;
        private CheckBox _CheckBox1;
        private CheckBox _CheckBox2;
        private CheckBox _CheckBox3;
        private CheckBox _CheckBox4;
        private CheckBox _CheckBox5;
        private CheckBox _CheckBox6;
        private CheckBox _CheckBox7;
        private CheckBox _CheckBox8;
        private CheckBox _CheckBox9;
        private CheckBox _CheckBox10;
        private CheckBox _CheckBox11;
        private CheckBox _CheckBox12;
        private CheckBox _CheckBox13;
        private CheckBox _CheckBox14;
        private CheckBox _CheckBox15;
        private CheckBox _CheckBox16;
        private CheckBox _CheckBox17;
        private CheckBox _CheckBox18;
        private CheckBox _CheckBox19;
        private CheckBox _CheckBox20;
        private CheckBox _CheckBox21;
        private CheckBox _CheckBox22;
        private CheckBox _CheckBox23;
        private CheckBox _CheckBox24;
        private CheckBox _CheckBox25;
        private CheckBox _CheckBox26;
        private CheckBox _CheckBox27;
        private CheckBox _CheckBox28;
        private ContextMenu _ContextMenu1;
        private Label _Label1;
        private Label _Label2;
        private Label _Label3;
        private Label _Label4;
        private Label _Label5;
        private Label _Label6;
        private Label _Label7;
        private Label _Label8;
        private Label _Label9;
        private Label _Label10;
        private Label _Label11;
        private Label _Label12;
        private Label _Label13;
        private Label _Label14;
        private Label _Label15;
        private Label _Label16;
        private Label _Label17;
        private Label _Label18;
        private Label _Label19;
        private Label _Label20;
        private Label _Label21;
        private Label _Label22;
        private Label _Label23;
        private Label _Label24;
        private Label _Label25;
        private Label _Label26;
        private Label _Label27;
        private Label _Label28;
        private ListBox _ListBox1;
        private ListBox _ListBox2;
        private ListBox _ListBox3;
        private ListBox _ListBox4;
        private ListBox _ListBox5;
        private MenuItem _MenuItem1;
        private MenuItem _MenuItem2;
        private MenuItem _MenuItem3;
        private MenuItem _MenuItem4;
        private MenuItem _MenuItem5;
        private MenuItem _MenuItem6;
        private MenuItem _MenuItem7;
        private MenuItem _MenuItem9;
        private MenuItem _MenuItem10;
        private Microsoft.WindowsCE.Forms.Notification _Notification1;
        private Panel _Panel1;
        private TabControl _TabControl1;
        private TabPage _TabPage1;
        private TabPage _TabPage2;
        private TabPage _TabPage3;
        private TabPage _TabPage4;
        private TabPage _TabPage5;
        private TabPage _TabPage6;
        private TabPage _TabPage7;
        private TextBox _TextBox1;
        private TextBox _TextBox2;
        private TextBox _TextBox3;
        private TextBox _TextBox4;
        private TextBox _TextBox5;
        private TextBox _TextBox6;
        private TextBox _TextBox7;
        private TextBox _TextBox8;
        private TextBox _TextBox9;
        private TextBox _TextBox10;
        private TextBox _TextBox11;
        private TextBox _TextBox12;
        private TextBox _TextBox13;
        private TextBox _TextBox14;
        private TextBox _TextBox15;
        private TextBox _TextBox16;
        private TextBox _TextBox17;
        /// <summary>
        /// Stays null until the tray item is first used.
        /// </summary>
        private OpenNETCF.Windows.Forms.NotifyIcon _notifyIcon1;
        private MainMenu mainMenu1;
        /// <summary>
        /// True only while LoadTweaks fills the controls; SaveTweak does nothing while it is set.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Passed to KernelIoControl with no input or output buffer.
        /// </summary>
        private const int IOCTL_HAL_REBOOT = 0x101003C;

        [DllImport("coredll.dll")]
        private static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, IntPtr lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        /// <summary>
        /// The Unicode entry point is bound explicitly, so the struct below must use Unicode
        /// strings.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetVersionExW", CharSet = CharSet.Unicode)]
        private static extern bool GetVersionEx(ref OSVERSIONINFO lpVersionInformation);

        /// <summary>
        /// Must match the native OSVERSIONINFOW layout: five ints followed by an inline buffer of
        /// 128 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFO
        {
            /// <summary>
            /// Must be set to this struct's marshaled size before the call.
            /// </summary>
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        // One registry value a tweak sets: the control that shows it, where it lives, the values it
        // holds when the box is checked (On) and not (Off), and its value on a new device (Default).
        // null stands for no value: it is removed, and the device uses its own.
        private class Tweak
        {
            /// <summary>
            /// The control's Name. LoadTweaks finds the control by it, and SaveTweak picks a
            /// control's entries by matching it.
            /// </summary>
            public string Control;
            public RegistryKey Root;
            public string Key;
            public string Name;
            public RegistryValueKind Kind;
            /// <summary>
            /// Compared with the read value as text in LoadTweaks. For a text box or list these
            /// stay null.
            /// </summary>
            public object On;
            public object Off;
            /// <summary>
            /// Shown by LoadTweaks when the registry holds no value, and written by Reset to
            /// Defaults; a null Default makes the reset delete the value.
            /// </summary>
            public object Default;

            // A check box: it is checked while the value holds On.
            public Tweak(string control, RegistryKey root, string key, string name, object on, object off, object def)
                : this(control, root, key, name, (on is int) ? RegistryValueKind.DWord : RegistryValueKind.String, def)
            {
                // The kind was chosen from On's type: an int On gives DWord, anything else gives
                // String. For example, CheckBox2's "~GPRS!" is written as a string and CheckBox1's
                // 1 as a DWORD.
                this.On = on;
                this.Off = off;
            }

            // A text box (its text, as a number for DWord) or a colour list (the colour as a COLORREF).
            public Tweak(string control, RegistryKey root, string key, string name, RegistryValueKind kind, object def)
            {
                // Off stays null here, and so does On; SaveTweak never reads them for text boxes
                // or lists.
                this.Control = control;
                this.Root = root;
                this.Key = key;
                this.Name = name;
                this.Kind = kind;
                this.Default = def;
            }
        }

        /// <summary>
        /// Short names used by the table entries below.
        /// </summary>
        private static readonly RegistryKey HKLM = Registry.LocalMachine;
        private static readonly RegistryKey HKCU = Registry.CurrentUser;
        /// <summary>
        /// Also the kind SaveTweak tests to decide whether text box text must parse as a number.
        /// </summary>
        private const RegistryValueKind DWORD = RegistryValueKind.DWord;
        private const RegistryValueKind SZ = RegistryValueKind.String;

        // Every tweak on the seven pages; loading, saving and Reset to Defaults all go by it.
        private static readonly Tweak[] Tweaks = new Tweak[] {
            // Page 1
            new Tweak("CheckBox1", HKLM, @"Software\Microsoft\Inbox\Settings", "SMSNoSentMsg", 1, 0, 0),
            new Tweak("CheckBox2", HKLM, @"Comm\ConnMgr\Planner\Settings", "SuspendResume", "~GPRS!", "GPRS_bye_if_device_off", "GPRS_bye_if_device_off"),
            new Tweak("CheckBox3", HKLM, @"Comm\ConnMgr\Planner\Settings", "CacheTime", 60, null, null),
            new Tweak("CheckBox4", HKLM, @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\5.0\User Agent", "Version", "MSIE 6.0", "MSIE 4.01", "MSIE 4.01"),
            new Tweak("CheckBox4", HKLM, @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\5.0\User Agent", "Platform", "Windows NT 5.1", "Windows CE", "Windows CE"),
            new Tweak("CheckBox5", HKLM, @"Software\HTC\HTCRotate", "ShowIcon", 1, 0, 0),
            new Tweak("CheckBox6", HKLM, @"Software\HTC\WirelessManager", "ShowIcon", 1, 0, 0),
            new Tweak("CheckBox7", HKLM, @"ControlPanel\Power", "ShowIcon", 1, 0, 0),
            new Tweak("CheckBox8", HKLM, @"Software\OEM\PhoneSetting", "DisableFlightMode", 1, 0, 0),
            new Tweak("CheckBox9", HKLM, @"ControlPanel\GPS Settings", "Hide", 0, 1, 1),
            // Page 2
            new Tweak("CheckBox10", HKLM, @"Software\HTC\Phone", "ActiveLED", 1, 0, 1),
            new Tweak("CheckBox11", HKLM, @"Software\HTC\Phone", "TimeSync", 1, 0, 1),
            new Tweak("CheckBox12", HKLM, @"Software\HTC\Phone", "VoicePrivacy", 1, 0, 0),
            new Tweak("TextBox1", HKLM, @"System\GDI\GLYPHCACHE", "limit", DWORD, null),
            new Tweak("TextBox3", HKLM, @"System\StorageManager\FATFS", "CacheSize", DWORD, null),
            new Tweak("TextBox2", HKCU, @"ControlPanel\Keybd", "BacklightTimeout", DWORD, null),
            new Tweak("TextBox4", HKLM, @"Software\HTC\Camera\Video", "FrameRateL", DWORD, null),
            new Tweak("TextBox6", HKLM, @"Software\HTC\Camera\Video", "FrameRateM", DWORD, null),
            new Tweak("TextBox7", HKLM, @"Software\HTC\Camera\Video", "FrameRateS", DWORD, null),
            // Page 3
            new Tweak("CheckBox13", HKCU, @"Software\Microsoft\Internet Explorer\Main", "PadScroll", 1, 0, 0),
            new Tweak("TextBox5", HKCU, @"Software\Microsoft\Terminal Server Client", "ServerPort", DWORD, 3389),
            new Tweak("CheckBox14", HKCU, @"Software\Microsoft\Inbox\Settings", "SSLOff", 1, 0, 0),
            new Tweak("TextBox8", HKLM, @"System\GWE", "cyHScr", DWORD, null),
            new Tweak("TextBox9", HKLM, @"System\GWE", "cxHScr", DWORD, null),
            new Tweak("TextBox10", HKLM, @"System\GWE", "cyVScr", DWORD, null),
            new Tweak("TextBox11", HKLM, @"System\GWE", "cxVScr", DWORD, null),
            new Tweak("CheckBox15", HKCU, @"Software\Microsoft\Internet Explorer\Main", "ClearType", 1, 0, 0),
            new Tweak("CheckBox16", HKLM, @"ControlPanel\Contrast", "Hide", 0, 1, 1),
            // Page 4
            new Tweak("TextBox12", HKLM, @"Software\Microsoft\Inbox\Settings", "SMSSentMsg", SZ, null),
            new Tweak("TextBox13", HKLM, @"Software\Microsoft\Internet Explorer\AboutURLs", "Home", SZ, null),
            new Tweak("TextBox14", HKCU, @"ControlPanel\Sip", "SuggestWords", DWORD, null),
            new Tweak("ListBox1", HKLM, @"Software\Microsoft\Color", "TapAndHold", DWORD, null),
            // Page 5
            new Tweak("CheckBox17", HKCU, @"Software\Microsoft\Calendar", "ShowLunar", 1, 0, 0),
            new Tweak("ListBox2", HKLM, @"Software\Microsoft\Color", "StartMenuText", DWORD, null),
            new Tweak("ListBox3", HKLM, @"Software\Microsoft\Color", "TodayText", DWORD, null),
            new Tweak("ListBox4", HKLM, @"Software\Microsoft\Color", "TodayBars", DWORD, null),
            new Tweak("ListBox5", HKLM, @"Software\Microsoft\Color", "StartBarText", DWORD, null),
            new Tweak("CheckBox18", HKLM, @"Software\HTC\VoiceDialer", "Enable", 1, 0, 0),
            // Page 6
            new Tweak("CheckBox19", HKLM, @"Software\HTC\WiFi", "AllowPhoneOn", 1, 0, 0),
            new Tweak("CheckBox20", HKCU, @"Software\Microsoft\Today\Items\Wireless", "Enabled", 1, 0, 0),
            new Tweak("CheckBox21", HKCU, @"Software\Microsoft\Internet Explorer\Main", "CompressImages", 0, 1, 1),
            new Tweak("CheckBox22", HKLM, @"Software\Apps\Microsoft Application Installer", "nDynamicDelete", 2, 0, 2),
            new Tweak("CheckBox23", HKLM, @"System\GWE\Menu", "AniType", 6, 0, 6),
            new Tweak("CheckBox24", HKLM, @"System\GWE", "Animate", 1, 0, 1),
            new Tweak("TextBox15", HKCU, @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Cache", SZ, @"\Windows\Profiles\guest\Temporary Internet Files"),
            new Tweak("CheckBox25", HKLM, @"Software\HTC\Camera\Video", "SizeLimit", 1, 0, 1),
            // Page 7
            new Tweak("TextBox16", HKCU, @"ControlPanel\SoundCategories\Ring", "Directory", SZ, null),
            new Tweak("CheckBox26", HKCU, @"ControlPanel\Phone", "Skin", 0, 1, 1),
            new Tweak("TextBox17", HKCU, @"Software\Microsoft\Today", "CustomText", SZ, null),
            new Tweak("CheckBox27", HKLM, @"Software\Apps\Microsoft Application Installer", "fAskOptions", 1, 0, 0),
            new Tweak("CheckBox28", HKLM, @"Comm\Security\Policy\LASSD\AE\{50C13377-C66D-400C-889E-C316FC4AB374}", "AEFrequencyType", 1, 0, 0)
        };

        public Form1()
        {
            // Must come first: LoadTweaks looks up controls by name, and they exist only once the
            // components are built.
            this.InitializeComponent();
            // Runs under the loading flag, so the CheckStateChanged and SelectedIndexChanged
            // events raised while it sets controls write nothing.
            this.LoadTweaks();
        }

        [STAThread]
        public static void Main()
        {
            // Runs the message loop until the form closes.
            Application.Run(new Form1());
        }

        // Shows each tweak's current value (or the device's default where none is set).
        private void LoadTweaks()
        {
            this.loading = true;
            // The control of the previous entry. When two entries in a row name the same control,
            // as CheckBox4 does with Version and Platform, the second sees its own control here
            // and keeps the box checked only if the first left it checked. This works only while
            // entries of one control stand next to each other in Tweaks.
            Control previous = null;
            // The finally clears loading even if a lookup or conversion throws, so later user
            // changes are still saved.
            try
            {
                foreach (Tweak t in Tweaks)
                {
                    // The search goes into child controls such as tab pages; a name with no
                    // control makes the [0] index throw.
                    Control c = this.Controls.Find(t.Control, true)[0];
                    // A missing key or a missing value both come back as null, so Default takes
                    // over; the Default may be null as well.
                    object value = ReadValue(t);
                    if (value == null)
                    {
                        value = t.Default;
                    }
                    if (c is CheckBox)
                    {
                        // The values are compared as text, so an int read from the registry
                        // matches an int On of the same number. For example, CheckBox9 has On 0
                        // and Off 1; with no value set, the Default 1 leaves it unchecked.
                        bool on = (value != null) && (t.On != null) && (value.ToString() == t.On.ToString());
                        // A box with more than one value is checked only while all hold On.
                        ((CheckBox) c).Checked = on && ((c != previous) || ((CheckBox) c).Checked);
                    }
                    else if (c is ListBox)
                    {
                        ListBox list = (ListBox) c;
                        // Cleared first, so a value that matches no listed colour shows no
                        // selection instead of the old one.
                        list.SelectedIndex = -1;
                        for (int i = 0; i < list.Items.Count; i++)
                        {
                            // Each item name is turned into a COLORREF and compared. If several
                            // names give the same number, the last one stays selected.
                            if ((value != null) && (Convert.ToInt32(value) == ColorRef(list.Items[i].ToString())))
                            {
                                list.SelectedIndex = i;
                            }
                        }
                    }
                    else
                    {
                        // A DWORD shows as a decimal number; no value and no Default show an empty
                        // box.
                        c.Text = (value == null) ? "" : value.ToString();
                    }
                    previous = c;
                }
            }
            finally
            {
                this.loading = false;
            }
        }

        // Writes the value the control now shows into each of its registry values.
        private void SaveTweak(Control c)
        {
            // Keeps the values LoadTweaks is showing from being written back through the change
            // events it raises.
            if (this.loading)
            {
                return;
            }
            // Every entry naming this control is written, so CheckBox4 writes both its Version and
            // its Platform value.
            foreach (Tweak t in Tweaks)
            {
                if (t.Control != c.Name)
                {
                    continue;
                }
                object value;
                if (c is CheckBox)
                {
                    // An Off of null deletes the value. For example, unchecking CheckBox3 removes
                    // CacheTime, and the device falls back to its own setting.
                    value = ((CheckBox) c).Checked ? t.On : t.Off;
                }
                else if (c is ListBox)
                {
                    ListBox list = (ListBox) c;
                    // With nothing selected nothing is written; the return leaves the whole loop,
                    // and each list has a single entry.
                    if (list.SelectedIndex < 0)
                    {
                        return;
                    }
                    value = ColorRef(list.SelectedItem.ToString());
                }
                else if (c.Text.Length == 0)
                {
                    // An empty text box deletes the value instead of storing an empty one.
                    value = null;
                }
                else if (t.Kind == DWORD)
                {
                    int number;
                    // Spaces around the number are trimmed, so " 30 " is stored as 30. Text that
                    // does not parse shows a message and writes nothing.
                    if (!int.TryParse(c.Text.Trim(), out number))
                    {
                        MessageBox.Show("Please enter a number.", this.Text);
                        return;
                    }
                    value = number;
                }
                else
                {
                    // A string value is stored exactly as typed, without trimming.
                    value = c.Text;
                }
                WriteValue(t, value);
            }
        }

        private static object ReadValue(Tweak t)
        {
            // Opened read-only; a key that does not exist gives null here.
            RegistryKey key = t.Root.OpenSubKey(t.Key);
            if (key == null)
            {
                return null;
            }
            object value = key.GetValue(t.Name);
            // The handle is closed once the value has been read.
            key.Close();
            return value;
        }

        private static void WriteValue(Tweak t, object value)
        {
            // Opens the key for writing, creating it and any missing parents first.
            RegistryKey key = t.Root.CreateSubKey(t.Key);
            if (value == null)
            {
                // Passing false means a value that is already absent is not an error.
                key.DeleteValue(t.Name, false);
            }
            else
            {
                // The stored kind comes from the entry, so a DWord entry expects an int here, and
                // a COLORREF from a list arrives as one.
                key.SetValue(t.Name, value, t.Kind);
            }
            key.Close();
        }

        // The colour a list item names, as the device keeps colours: a COLORREF, 0x00BBGGRR.
        private static int ColorRef(string name)
        {
            // For example, "Red" gives R 255, G 0, B 0, so the result is 0x0000FF; "Blue" puts 255
            // in the third byte and gives 0xFF0000.
            Color color = Color.FromName(name);
            return color.R | (color.G << 8) | (color.B << 16);
        }

        private void ShowNotification(string text)
        {
            // One notification is reused; each call replaces its text and shows it again under the
            // form's title.
            this.Notification1.Caption = this.Text;
            this.Notification1.Text = text;
            this.Notification1.Visible = true;
        }

        // Options > Reset to Defaults
        private void MenuItem6_Click(object sender, EventArgs e)
        {
            // Every entry is written, including both of CheckBox4's values; a null Default deletes
            // its value.
            foreach (Tweak t in Tweaks)
            {
                WriteValue(t, t.Default);
            }
            // Reloading under the loading flag updates the controls without writing anything a
            // second time.
            this.LoadTweaks();
        }

        // Options > Soft Reset
        private void MenuItem3_Click(object sender, EventArgs e)
        {
            int bytesReturned = 0;
            // The call's result is not checked, so a failed reset leaves the program running with
            // no message.
            KernelIoControl(IOCTL_HAL_REBOOT, IntPtr.Zero, 0, IntPtr.Zero, 0, ref bytesReturned);
        }

        // Options > Tray Program
        private void MenuItem9_Click(object sender, EventArgs e)
        {
            // The tray icon is made once, on first use, and reused after that.
            if (this.notifyIcon1 == null)
            {
                this.notifyIcon1 = new OpenNETCF.Windows.Forms.NotifyIcon();
                this.notifyIcon1.Icon = this.Icon;
            }
            this.notifyIcon1.Visible = true;
            // Hidden rather than closed, so the form and its state remain for when it is shown
            // again.
            this.Hide();
        }

        private void notifyicon1_click(object sender, EventArgs e)
        {
            // Removes the tray icon, then shows the form and brings it to the front.
            this.notifyIcon1.Visible = false;
            this.Show();
            this.Activate();
        }

        // Options > Check Version
        private void MenuItem4_Click(object sender, EventArgs e)
        {
            // The size field is set before the call so that the native side accepts the struct.
            OSVERSIONINFO info = new OSVERSIONINFO();
            info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            if (GetVersionEx(ref info))
            {
                // Trim drops the trailing space when the service-pack text is empty. For example,
                // 5, 2 and 100 with no service-pack text show "ROM version: 5.2.100".
                this.ShowNotification(("ROM version: " + info.dwMajorVersion + "." + info.dwMinorVersion + "." + info.dwBuildNumber + " " + info.szCSDVersion).Trim());
            }
            else
            {
                this.ShowNotification("The ROM version could not be read.");
            }
        }

        // Options > About
        private void MenuItem5_Click(object sender, EventArgs e)
        {
            this.ShowNotification(this.Text + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
        }

        /// <summary>
        /// Each check box passes itself to SaveTweak on every state change, including the changes
        /// made by LoadTweaks, which are ignored because loading is set.
        /// </summary>
        private void CheckBox1_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox1);
        }

        private void CheckBox2_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox2);
        }

        private void CheckBox3_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox3);
        }

        private void CheckBox4_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox4);
        }

        private void CheckBox5_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox5);
        }

        private void CheckBox6_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox6);
        }

        private void CheckBox7_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox7);
        }

        private void CheckBox8_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox8);
        }

        private void CheckBox9_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox9);
        }

        private void CheckBox10_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox10);
        }

        private void CheckBox11_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox11);
        }

        private void CheckBox12_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox12);
        }

        private void CheckBox13_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox13);
        }

        private void CheckBox14_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox14);
        }

        private void CheckBox15_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox15);
        }

        private void CheckBox16_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox16);
        }

        private void CheckBox17_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox17);
        }

        private void CheckBox18_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox18);
        }

        private void CheckBox19_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox19);
        }

        private void CheckBox20_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox20);
        }

        private void CheckBox21_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox21);
        }

        private void CheckBox22_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox22);
        }

        private void CheckBox23_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox23);
        }

        private void CheckBox24_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox24);
        }

        private void CheckBox25_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox25);
        }

        private void CheckBox26_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox26);
        }

        private void CheckBox27_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox27);
        }

        private void CheckBox28_CheckStateChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.CheckBox28);
        }

        /// <summary>
        /// Text boxes are saved only by their button. The pairs do not always follow the numbers:
        /// Button2 saves TextBox5, Button3 saves TextBox3 and Button4 saves TextBox2.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox1);
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox5);
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox3);
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox2);
        }

        private void Button5_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox4);
        }

        private void Button6_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox6);
        }

        private void Button7_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox7);
        }

        private void Button8_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox8);
        }

        private void Button9_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox9);
        }

        private void Button10_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox10);
        }

        private void Button11_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox11);
        }

        private void Button12_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox12);
        }

        private void Button13_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox13);
        }

        private void Button14_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox14);
        }

        private void Button15_Click_1(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox15);
        }

        private void Button16_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox16);
        }

        private void Button17_Click(object sender, EventArgs e)
        {
            this.SaveTweak(this.TextBox17);
        }

        /// <summary>
        /// A list saves on each selection change; the clearing to -1 during LoadTweaks and any
        /// later deselection write nothing.
        /// </summary>
        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.ListBox1);
        }

        private void ListBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.ListBox2);
        }

        private void ListBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.ListBox3);
        }

        private void ListBox4_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.ListBox4);
        }

        private void ListBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SaveTweak(this.ListBox5);
        }
    }
}
