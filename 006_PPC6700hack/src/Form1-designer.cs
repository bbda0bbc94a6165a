using System;


using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PPC6700hack
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.MenuItem1 = new System.Windows.Forms.MenuItem();
			this.MenuItem6 = new System.Windows.Forms.MenuItem();
			this.MenuItem3 = new System.Windows.Forms.MenuItem();
			this.MenuItem7 = new System.Windows.Forms.MenuItem();
			this.MenuItem9 = new System.Windows.Forms.MenuItem();
			this.MenuItem4 = new System.Windows.Forms.MenuItem();
			this.MenuItem5 = new System.Windows.Forms.MenuItem();
			this.MenuItem2 = new System.Windows.Forms.MenuItem();
			this.Notification1 = new Microsoft.WindowsCE.Forms.Notification();
			this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
			this.MenuItem10 = new System.Windows.Forms.MenuItem();
			this.TabPage7 = new System.Windows.Forms.TabPage();
			this.Label28 = new System.Windows.Forms.Label();
			this.CheckBox25 = new System.Windows.Forms.CheckBox();
			this.Button15 = new System.Windows.Forms.Button();
			this.TextBox15 = new System.Windows.Forms.TextBox();
			this.Label22 = new System.Windows.Forms.Label();
			this.CheckBox24 = new System.Windows.Forms.CheckBox();
			this.CheckBox23 = new System.Windows.Forms.CheckBox();
			this.CheckBox22 = new System.Windows.Forms.CheckBox();
			this.Label21 = new System.Windows.Forms.Label();
			this.CheckBox21 = new System.Windows.Forms.CheckBox();
			this.CheckBox20 = new System.Windows.Forms.CheckBox();
			this.CheckBox19 = new System.Windows.Forms.CheckBox();
			this.TabPage5 = new System.Windows.Forms.TabPage();
			this.Label27 = new System.Windows.Forms.Label();
			this.CheckBox18 = new System.Windows.Forms.CheckBox();
			this.Label19 = new System.Windows.Forms.Label();
			this.ListBox5 = new System.Windows.Forms.ListBox();
			this.Label18 = new System.Windows.Forms.Label();
			this.ListBox4 = new System.Windows.Forms.ListBox();
			this.Label17 = new System.Windows.Forms.Label();
			this.ListBox3 = new System.Windows.Forms.ListBox();
			this.ListBox2 = new System.Windows.Forms.ListBox();
			this.Label16 = new System.Windows.Forms.Label();
			this.CheckBox17 = new System.Windows.Forms.CheckBox();
			this.TabPage4 = new System.Windows.Forms.TabPage();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.Label20 = new System.Windows.Forms.Label();
			this.ListBox1 = new System.Windows.Forms.ListBox();
			this.TextBox14 = new System.Windows.Forms.TextBox();
			this.TextBox13 = new System.Windows.Forms.TextBox();
			this.TextBox12 = new System.Windows.Forms.TextBox();
			this.Label15 = new System.Windows.Forms.Label();
			this.Button14 = new System.Windows.Forms.Button();
			this.Label14 = new System.Windows.Forms.Label();
			this.Button13 = new System.Windows.Forms.Button();
			this.Label13 = new System.Windows.Forms.Label();
			this.Button12 = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.TabPage3 = new System.Windows.Forms.TabPage();
			this.CheckBox16 = new System.Windows.Forms.CheckBox();
			this.CheckBox15 = new System.Windows.Forms.CheckBox();
			this.Button11 = new System.Windows.Forms.Button();
			this.Button10 = new System.Windows.Forms.Button();
			this.Button9 = new System.Windows.Forms.Button();
			this.TextBox11 = new System.Windows.Forms.TextBox();
			this.TextBox10 = new System.Windows.Forms.TextBox();
			this.TextBox9 = new System.Windows.Forms.TextBox();
			this.TextBox8 = new System.Windows.Forms.TextBox();
			this.TextBox5 = new System.Windows.Forms.TextBox();
			this.Button8 = new System.Windows.Forms.Button();
			this.Label12 = new System.Windows.Forms.Label();
			this.Label11 = new System.Windows.Forms.Label();
			this.Label10 = new System.Windows.Forms.Label();
			this.Label9 = new System.Windows.Forms.Label();
			this.CheckBox14 = new System.Windows.Forms.CheckBox();
			this.Button2 = new System.Windows.Forms.Button();
			this.Label6 = new System.Windows.Forms.Label();
			this.CheckBox13 = new System.Windows.Forms.CheckBox();
			this.TabPage2 = new System.Windows.Forms.TabPage();
			this.Label25 = new System.Windows.Forms.Label();
			this.Button7 = new System.Windows.Forms.Button();
			this.Button6 = new System.Windows.Forms.Button();
			this.Button5 = new System.Windows.Forms.Button();
			this.Button4 = new System.Windows.Forms.Button();
			this.Button3 = new System.Windows.Forms.Button();
			this.TextBox7 = new System.Windows.Forms.TextBox();
			this.TextBox6 = new System.Windows.Forms.TextBox();
			this.TextBox4 = new System.Windows.Forms.TextBox();
			this.TextBox3 = new System.Windows.Forms.TextBox();
			this.TextBox2 = new System.Windows.Forms.TextBox();
			this.TextBox1 = new System.Windows.Forms.TextBox();
			this.Label8 = new System.Windows.Forms.Label();
			this.Label7 = new System.Windows.Forms.Label();
			this.CheckBox12 = new System.Windows.Forms.CheckBox();
			this.CheckBox11 = new System.Windows.Forms.CheckBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.CheckBox10 = new System.Windows.Forms.CheckBox();
			this.Button1 = new System.Windows.Forms.Button();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label5 = new System.Windows.Forms.Label();
			this.Label26 = new System.Windows.Forms.Label();
			this.TabPage1 = new System.Windows.Forms.TabPage();
			this.CheckBox9 = new System.Windows.Forms.CheckBox();
			this.CheckBox8 = new System.Windows.Forms.CheckBox();
			this.CheckBox7 = new System.Windows.Forms.CheckBox();
			this.CheckBox6 = new System.Windows.Forms.CheckBox();
			this.CheckBox5 = new System.Windows.Forms.CheckBox();
			this.CheckBox4 = new System.Windows.Forms.CheckBox();
			this.CheckBox3 = new System.Windows.Forms.CheckBox();
			this.CheckBox2 = new System.Windows.Forms.CheckBox();
			this.CheckBox1 = new System.Windows.Forms.CheckBox();
			this.TabControl1 = new System.Windows.Forms.TabControl();
			this.TabPage6 = new System.Windows.Forms.TabPage();
			this.CheckBox27 = new System.Windows.Forms.CheckBox();
			this.Button17 = new System.Windows.Forms.Button();
			this.TextBox17 = new System.Windows.Forms.TextBox();
			this.Label24 = new System.Windows.Forms.Label();
			this.CheckBox26 = new System.Windows.Forms.CheckBox();
			this.Button16 = new System.Windows.Forms.Button();
			this.TextBox16 = new System.Windows.Forms.TextBox();
			this.Label23 = new System.Windows.Forms.Label();
			this.CheckBox28 = new System.Windows.Forms.CheckBox();
			this.TabPage7.SuspendLayout();
			this.TabPage5.SuspendLayout();
			this.TabPage4.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.TabPage3.SuspendLayout();
			this.TabPage2.SuspendLayout();
			this.TabPage1.SuspendLayout();
			this.TabControl1.SuspendLayout();
			this.TabPage6.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.MenuItem1);
			this.mainMenu1.MenuItems.Add(this.MenuItem2);
			// 
			// MenuItem1
			// 
			this.MenuItem1.MenuItems.Add(this.MenuItem6);
			this.MenuItem1.MenuItems.Add(this.MenuItem3);
			this.MenuItem1.MenuItems.Add(this.MenuItem7);
			this.MenuItem1.MenuItems.Add(this.MenuItem9);
			this.MenuItem1.MenuItems.Add(this.MenuItem4);
			this.MenuItem1.MenuItems.Add(this.MenuItem5);
			this.MenuItem1.Text = "Options";
			// 
			// MenuItem6
			// 
			this.MenuItem6.Text = "Reset to Defaults";
			// 
			// MenuItem3
			// 
			this.MenuItem3.Text = "Soft Reset";
			// 
			// MenuItem7
			// 
			this.MenuItem7.Text = "-";
			// 
			// MenuItem9
			// 
			this.MenuItem9.Text = "Tray Program";
			// 
			// MenuItem4
			// 
			this.MenuItem4.Text = "Check Version";
			// 
			// MenuItem5
			// 
			this.MenuItem5.Text = "About";
			// 
			// MenuItem2
			// 
			this.MenuItem2.Text = "Exit";
			// 
			// Notification1
			// 
			this.Notification1.Text = "Notification1";
			// 
			// ContextMenu1
			// 
			this.ContextMenu1.MenuItems.Add(this.MenuItem10);
			// 
			// MenuItem10
			// 
			this.MenuItem10.Text = "Test!";
			// 
			// TabPage7
			// 
			this.TabPage7.Controls.Add(this.Label28);
			this.TabPage7.Controls.Add(this.CheckBox25);
			this.TabPage7.Controls.Add(this.Button15);
			this.TabPage7.Controls.Add(this.TextBox15);
			this.TabPage7.Controls.Add(this.Label22);
			this.TabPage7.Controls.Add(this.CheckBox24);
			this.TabPage7.Controls.Add(this.CheckBox23);
			this.TabPage7.Controls.Add(this.CheckBox22);
			this.TabPage7.Controls.Add(this.Label21);
			this.TabPage7.Controls.Add(this.CheckBox21);
			this.TabPage7.Controls.Add(this.CheckBox20);
			this.TabPage7.Controls.Add(this.CheckBox19);
			this.TabPage7.Location = new System.Drawing.Point(0, 0);
			this.TabPage7.Name = "TabPage7";
			this.TabPage7.Size = new System.Drawing.Size(232, 239);
			this.TabPage7.Text = "Page 6";
			// 
			// Label28
			// 
			this.Label28.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			this.Label28.ForeColor = System.Drawing.Color.Red;
			this.Label28.Location = new System.Drawing.Point(154, 11);
			this.Label28.Name = "Label28";
			this.Label28.Size = new System.Drawing.Size(72, 20);
			this.Label28.Text = "XV6700 Only";
			// 
			// CheckBox25
			// 
			this.CheckBox25.Location = new System.Drawing.Point(8, 214);
			this.CheckBox25.Name = "CheckBox25";
			this.CheckBox25.Size = new System.Drawing.Size(140, 20);
			this.CheckBox25.TabIndex = 10;
			this.CheckBox25.Text = "Video Size Limit";
			// 
			// Button15
			// 
			this.Button15.Location = new System.Drawing.Point(160, 164);
			this.Button15.Name = "Button15";
			this.Button15.Size = new System.Drawing.Size(72, 20);
			this.Button15.TabIndex = 9;
			this.Button15.Text = "Update";
			// 
			// TextBox15
			// 
			this.TextBox15.Location = new System.Drawing.Point(8, 187);
			this.TextBox15.Name = "TextBox15";
			this.TextBox15.Size = new System.Drawing.Size(225, 21);
			this.TextBox15.TabIndex = 8;
			// 
			// Label22
			// 
			this.Label22.Location = new System.Drawing.Point(8, 164);
			this.Label22.Name = "Label22";
			this.Label22.Size = new System.Drawing.Size(140, 20);
			this.Label22.Text = "Temp PIE file location:";
			// 
			// CheckBox24
			// 
			this.CheckBox24.Location = new System.Drawing.Point(8, 141);
			this.CheckBox24.Name = "CheckBox24";
			this.CheckBox24.Size = new System.Drawing.Size(140, 20);
			this.CheckBox24.TabIndex = 6;
			this.CheckBox24.Text = "Window Animations";
			// 
			// CheckBox23
			// 
			this.CheckBox23.Location = new System.Drawing.Point(8, 115);
			this.CheckBox23.Name = "CheckBox23";
			this.CheckBox23.Size = new System.Drawing.Size(122, 20);
			this.CheckBox23.TabIndex = 5;
			this.CheckBox23.Text = "Menu Animations";
			// 
			// CheckBox22
			// 
			this.CheckBox22.Location = new System.Drawing.Point(8, 89);
			this.CheckBox22.Name = "CheckBox22";
			this.CheckBox22.Size = new System.Drawing.Size(208, 20);
			this.CheckBox22.TabIndex = 3;
			this.CheckBox22.Text = "Auto-delete CAB after install";
			// 
			// Label21
			// 
			this.Label21.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			this.Label21.ForeColor = System.Drawing.Color.Red;
			this.Label21.Location = new System.Drawing.Point(160, 38);
			this.Label21.Name = "Label21";
			this.Label21.Size = new System.Drawing.Size(77, 24);
			this.Label21.Text = "Requires Reset";
			// 
			// CheckBox21
			// 
			this.CheckBox21.Location = new System.Drawing.Point(8, 62);
			this.CheckBox21.Name = "CheckBox21";
			this.CheckBox21.Size = new System.Drawing.Size(208, 20);
			this.CheckBox21.TabIndex = 2;
			this.CheckBox21.Text = "Non-Compressed Images in PIE";
			// 
			// CheckBox20
			// 
			this.CheckBox20.Location = new System.Drawing.Point(8, 35);
			this.CheckBox20.Name = "CheckBox20";
			this.CheckBox20.Size = new System.Drawing.Size(159, 20);
			this.CheckBox20.TabIndex = 1;
			this.CheckBox20.Text = "Wireless Today Screen";
			// 
			// CheckBox19
			// 
			this.CheckBox19.Location = new System.Drawing.Point(8, 8);
			this.CheckBox19.Name = "CheckBox19";
			this.CheckBox19.Size = new System.Drawing.Size(140, 20);
			this.CheckBox19.TabIndex = 0;
			this.CheckBox19.Text = "WIFI and Phone ON";
			// 
			// TabPage5
			// 
			this.TabPage5.Controls.Add(this.Label27);
			this.TabPage5.Controls.Add(this.CheckBox18);
			this.TabPage5.Controls.Add(this.Label19);
			this.TabPage5.Controls.Add(this.ListBox5);
			this.TabPage5.Controls.Add(this.Label18);
			this.TabPage5.Controls.Add(this.ListBox4);
			this.TabPage5.Controls.Add(this.Label17);
			this.TabPage5.Controls.Add(this.ListBox3);
			this.TabPage5.Controls.Add(this.ListBox2);
			this.TabPage5.Controls.Add(this.Label16);
			this.TabPage5.Controls.Add(this.CheckBox17);
			this.TabPage5.Location = new System.Drawing.Point(0, 0);
			this.TabPage5.Name = "TabPage5";
			this.TabPage5.Size = new System.Drawing.Size(232, 239);
			this.TabPage5.Text = "Page 5";
			// 
			// Label27
			// 
			this.Label27.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			this.Label27.ForeColor = System.Drawing.Color.Red;
			this.Label27.Location = new System.Drawing.Point(108, 190);
			this.Label27.Name = "Label27";
			this.Label27.Size = new System.Drawing.Size(72, 20);
			this.Label27.Text = "2.06 ROM";
			// 
			// CheckBox18
			// 
			this.CheckBox18.Location = new System.Drawing.Point(8, 187);
			this.CheckBox18.Name = "CheckBox18";
			this.CheckBox18.Size = new System.Drawing.Size(97, 20);
			this.CheckBox18.TabIndex = 11;
			this.CheckBox18.Text = "Voice Dialer (AKU2 ROM only)";
			// 
			// Label19
			// 
			this.Label19.Location = new System.Drawing.Point(8, 145);
			this.Label19.Name = "Label19";
			this.Label19.Size = new System.Drawing.Size(125, 20);
			this.Label19.Text = "Start bar text:";
			// 
			// ListBox5
			// 
			this.ListBox5.Items.Add("White");
			this.ListBox5.Items.Add("Black");
			this.ListBox5.Items.Add("Red");
			this.ListBox5.Items.Add("Blue");
			this.ListBox5.Items.Add("Green");
			this.ListBox5.Items.Add("Yellow");
			this.ListBox5.Location = new System.Drawing.Point(147, 145);
			this.ListBox5.Name = "ListBox5";
			this.ListBox5.Size = new System.Drawing.Size(86, 30);
			this.ListBox5.TabIndex = 7;
			// 
			// Label18
			// 
			this.Label18.Location = new System.Drawing.Point(8, 108);
			this.Label18.Name = "Label18";
			this.Label18.Size = new System.Drawing.Size(125, 20);
			this.Label18.Text = "Today Screen bars:";
			// 
			// ListBox4
			// 
			this.ListBox4.Items.Add("White");
			this.ListBox4.Items.Add("Black");
			this.ListBox4.Items.Add("Blue");
			this.ListBox4.Items.Add("Red");
			this.ListBox4.Items.Add("Green");
			this.ListBox4.Items.Add("Yellow");
			this.ListBox4.Location = new System.Drawing.Point(147, 108);
			this.ListBox4.Name = "ListBox4";
			this.ListBox4.Size = new System.Drawing.Size(86, 30);
			this.ListBox4.TabIndex = 5;
			// 
			// Label17
			// 
			this.Label17.Location = new System.Drawing.Point(8, 71);
			this.Label17.Name = "Label17";
			this.Label17.Size = new System.Drawing.Size(133, 20);
			this.Label17.Text = "Today Screen text:";
			// 
			// ListBox3
			// 
			this.ListBox3.Items.Add("White");
			this.ListBox3.Items.Add("Black");
			this.ListBox3.Items.Add("Blue");
			this.ListBox3.Items.Add("Red");
			this.ListBox3.Items.Add("Green");
			this.ListBox3.Items.Add("Yellow");
			this.ListBox3.Location = new System.Drawing.Point(147, 71);
			this.ListBox3.Name = "ListBox3";
			this.ListBox3.Size = new System.Drawing.Size(86, 30);
			this.ListBox3.TabIndex = 3;
			// 
			// ListBox2
			// 
			this.ListBox2.Items.Add("White");
			this.ListBox2.Items.Add("Black");
			this.ListBox2.Items.Add("Blue");
			this.ListBox2.Items.Add("Red");
			this.ListBox2.Items.Add("Green");
			this.ListBox2.Items.Add("Yellow");
			this.ListBox2.Location = new System.Drawing.Point(147, 34);
			this.ListBox2.Name = "ListBox2";
			this.ListBox2.Size = new System.Drawing.Size(86, 30);
			this.ListBox2.TabIndex = 2;
			// 
			// Label16
			// 
			this.Label16.Location = new System.Drawing.Point(8, 31);
			this.Label16.Name = "Label16";
			this.Label16.Size = new System.Drawing.Size(132, 20);
			this.Label16.Text = "Start Menu text color:";
			// 
			// CheckBox17
			// 
			this.CheckBox17.Location = new System.Drawing.Point(8, 4);
			this.CheckBox17.Name = "CheckBox17";
			this.CheckBox17.Size = new System.Drawing.Size(125, 20);
			this.CheckBox17.TabIndex = 0;
			this.CheckBox17.Text = "Lunar Calendar";
			// 
			// TabPage4
			// 
			this.TabPage4.Controls.Add(this.Panel1);
			this.TabPage4.Controls.Add(this.ListBox1);
			this.TabPage4.Controls.Add(this.TextBox14);
			this.TabPage4.Controls.Add(this.TextBox13);
			this.TabPage4.Controls.Add(this.TextBox12);
			this.TabPage4.Controls.Add(this.Label15);
			this.TabPage4.Controls.Add(this.Button14);
			this.TabPage4.Controls.Add(this.Label14);
			this.TabPage4.Controls.Add(this.Button13);
			this.TabPage4.Controls.Add(this.Label13);
			this.TabPage4.Controls.Add(this.Button12);
			this.TabPage4.Controls.Add(this.Label1);
			this.TabPage4.Location = new System.Drawing.Point(0, 0);
			this.TabPage4.Name = "TabPage4";
			this.TabPage4.Size = new System.Drawing.Size(232, 239);
			this.TabPage4.Text = "Page 4";
			// 
			// Panel1
			// 
			this.Panel1.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.Panel1.Controls.Add(this.Label20);
			this.Panel1.Location = new System.Drawing.Point(8, 189);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(114, 50);
			// 
			// Label20
			// 
			this.Label20.Location = new System.Drawing.Point(4, 4);
			this.Label20.Name = "Label20";
			this.Label20.Size = new System.Drawing.Size(100, 20);
			this.Label20.Text = "test here";
			// 
			// ListBox1
			// 
			this.ListBox1.Items.Add("Blue");
			this.ListBox1.Items.Add("Red");
			this.ListBox1.Items.Add("Green");
			this.ListBox1.Items.Add("Yellow");
			this.ListBox1.Items.Add("Black");
			this.ListBox1.Items.Add("White");
			this.ListBox1.Location = new System.Drawing.Point(133, 165);
			this.ListBox1.Name = "ListBox1";
			this.ListBox1.Size = new System.Drawing.Size(100, 72);
			this.ListBox1.TabIndex = 11;
			// 
			// TextBox14
			// 
			this.TextBox14.Location = new System.Drawing.Point(103, 132);
			this.TextBox14.Name = "TextBox14";
			this.TextBox14.Size = new System.Drawing.Size(46, 21);
			this.TextBox14.TabIndex = 7;
			this.TextBox14.Text = "TextBox14";
			// 
			// TextBox13
			// 
			this.TextBox13.Location = new System.Drawing.Point(8, 94);
			this.TextBox13.Name = "TextBox13";
			this.TextBox13.Size = new System.Drawing.Size(225, 21);
			this.TextBox13.TabIndex = 4;
			// 
			// TextBox12
			// 
			this.TextBox12.Location = new System.Drawing.Point(8, 32);
			this.TextBox12.Name = "TextBox12";
			this.TextBox12.Size = new System.Drawing.Size(225, 21);
			this.TextBox12.TabIndex = 1;
			// 
			// Label15
			// 
			this.Label15.Location = new System.Drawing.Point(8, 165);
			this.Label15.Name = "Label15";
			this.Label15.Size = new System.Drawing.Size(114, 20);
			this.Label15.Text = "Tap and Hold Color:";
			// 
			// Button14
			// 
			this.Button14.Location = new System.Drawing.Point(162, 132);
			this.Button14.Name = "Button14";
			this.Button14.Size = new System.Drawing.Size(72, 20);
			this.Button14.TabIndex = 8;
			this.Button14.Text = "Update";
			// 
			// Label14
			// 
			this.Label14.Location = new System.Drawing.Point(8, 132);
			this.Label14.Name = "Label14";
			this.Label14.Size = new System.Drawing.Size(100, 20);
			this.Label14.Text = "Suggest Words:";
			// 
			// Button13
			// 
			this.Button13.Location = new System.Drawing.Point(161, 70);
			this.Button13.Name = "Button13";
			this.Button13.Size = new System.Drawing.Size(72, 20);
			this.Button13.TabIndex = 5;
			this.Button13.Text = "Update";
			// 
			// Label13
			// 
			this.Label13.Location = new System.Drawing.Point(8, 70);
			this.Label13.Name = "Label13";
			this.Label13.Size = new System.Drawing.Size(100, 20);
			this.Label13.Text = "PIE Home Page:";
			// 
			// Button12
			// 
			this.Button12.Location = new System.Drawing.Point(161, 8);
			this.Button12.Name = "Button12";
			this.Button12.Size = new System.Drawing.Size(72, 20);
			this.Button12.TabIndex = 2;
			this.Button12.Text = "Update";
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 8);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(124, 20);
			this.Label1.Text = "SMS Sent message:";
			// 
			// TabPage3
			// 
			this.TabPage3.Controls.Add(this.CheckBox16);
			this.TabPage3.Controls.Add(this.CheckBox15);
			this.TabPage3.Controls.Add(this.Button11);
			this.TabPage3.Controls.Add(this.Button10);
			this.TabPage3.Controls.Add(this.Button9);
			this.TabPage3.Controls.Add(this.TextBox11);
			this.TabPage3.Controls.Add(this.TextBox10);
			this.TabPage3.Controls.Add(this.TextBox9);
			this.TabPage3.Controls.Add(this.TextBox8);
			this.TabPage3.Controls.Add(this.TextBox5);
			this.TabPage3.Controls.Add(this.Button8);
			this.TabPage3.Controls.Add(this.Label12);
			this.TabPage3.Controls.Add(this.Label11);
			this.TabPage3.Controls.Add(this.Label10);
			this.TabPage3.Controls.Add(this.Label9);
			this.TabPage3.Controls.Add(this.CheckBox14);
			this.TabPage3.Controls.Add(this.Button2);
			this.TabPage3.Controls.Add(this.Label6);
			this.TabPage3.Controls.Add(this.CheckBox13);
			this.TabPage3.Location = new System.Drawing.Point(0, 0);
			this.TabPage3.Name = "TabPage3";
			this.TabPage3.Size = new System.Drawing.Size(232, 239);
			this.TabPage3.Text = "Page 3";
			// 
			// CheckBox16
			// 
			this.CheckBox16.Location = new System.Drawing.Point(8, 209);
			this.CheckBox16.Name = "CheckBox16";
			this.CheckBox16.Size = new System.Drawing.Size(148, 20);
			this.CheckBox16.TabIndex = 47;
			this.CheckBox16.Text = "Contrast Application";
			// 
			// CheckBox15
			// 
			this.CheckBox15.Location = new System.Drawing.Point(8, 182);
			this.CheckBox15.Name = "CheckBox15";
			this.CheckBox15.Size = new System.Drawing.Size(132, 20);
			this.CheckBox15.TabIndex = 46;
			this.CheckBox15.Text = "ClearType in PIE";
			// 
			// Button11
			// 
			this.Button11.Location = new System.Drawing.Point(185, 157);
			this.Button11.Name = "Button11";
			this.Button11.Size = new System.Drawing.Size(52, 20);
			this.Button11.TabIndex = 40;
			this.Button11.Text = "Update";
			// 
			// Button10
			// 
			this.Button10.Location = new System.Drawing.Point(185, 134);
			this.Button10.Name = "Button10";
			this.Button10.Size = new System.Drawing.Size(52, 20);
			this.Button10.TabIndex = 39;
			this.Button10.Text = "Update";
			// 
			// Button9
			// 
			this.Button9.Location = new System.Drawing.Point(185, 110);
			this.Button9.Name = "Button9";
			this.Button9.Size = new System.Drawing.Size(52, 20);
			this.Button9.TabIndex = 38;
			this.Button9.Text = "Update";
			// 
			// TextBox11
			// 
			this.TextBox11.Location = new System.Drawing.Point(140, 157);
			this.TextBox11.Name = "TextBox11";
			this.TextBox11.Size = new System.Drawing.Size(38, 21);
			this.TextBox11.TabIndex = 37;
			// 
			// TextBox10
			// 
			this.TextBox10.Location = new System.Drawing.Point(140, 134);
			this.TextBox10.Name = "TextBox10";
			this.TextBox10.Size = new System.Drawing.Size(38, 21);
			this.TextBox10.TabIndex = 36;
			// 
			// TextBox9
			// 
			this.TextBox9.Location = new System.Drawing.Point(140, 110);
			this.TextBox9.Name = "TextBox9";
			this.TextBox9.Size = new System.Drawing.Size(38, 21);
			this.TextBox9.TabIndex = 35;
			// 
			// TextBox8
			// 
			this.TextBox8.Location = new System.Drawing.Point(140, 85);
			this.TextBox8.Name = "TextBox8";
			this.TextBox8.Size = new System.Drawing.Size(38, 21);
			this.TextBox8.TabIndex = 33;
			// 
			// TextBox5
			// 
			this.TextBox5.Location = new System.Drawing.Point(140, 35);
			this.TextBox5.Name = "TextBox5";
			this.TextBox5.Size = new System.Drawing.Size(38, 21);
			this.TextBox5.TabIndex = 2;
			this.TextBox5.Text = "3389";
			// 
			// Button8
			// 
			this.Button8.Location = new System.Drawing.Point(185, 85);
			this.Button8.Name = "Button8";
			this.Button8.Size = new System.Drawing.Size(52, 20);
			this.Button8.TabIndex = 34;
			this.Button8.Text = "Update";
			// 
			// Label12
			// 
			this.Label12.Location = new System.Drawing.Point(8, 158);
			this.Label12.Name = "Label12";
			this.Label12.Size = new System.Drawing.Size(114, 20);
			this.Label12.Text = "V Scrollbar Width:";
			// 
			// Label11
			// 
			this.Label11.Location = new System.Drawing.Point(8, 136);
			this.Label11.Name = "Label11";
			this.Label11.Size = new System.Drawing.Size(114, 20);
			this.Label11.Text = "V Scrollbar Height:";
			// 
			// Label10
			// 
			this.Label10.Location = new System.Drawing.Point(8, 112);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(114, 20);
			this.Label10.Text = "H Scrollbar Width:";
			// 
			// Label9
			// 
			this.Label9.Location = new System.Drawing.Point(8, 86);
			this.Label9.Name = "Label9";
			this.Label9.Size = new System.Drawing.Size(114, 22);
			this.Label9.Text = "H Scrollbar Height:";
			// 
			// CheckBox14
			// 
			this.CheckBox14.Location = new System.Drawing.Point(8, 59);
			this.CheckBox14.Name = "CheckBox14";
			this.CheckBox14.Size = new System.Drawing.Size(132, 20);
			this.CheckBox14.TabIndex = 4;
			this.CheckBox14.Text = "SSL Off in Inbox";
			// 
			// Button2
			// 
			this.Button2.Location = new System.Drawing.Point(185, 35);
			this.Button2.Name = "Button2";
			this.Button2.Size = new System.Drawing.Size(52, 20);
			this.Button2.TabIndex = 3;
			this.Button2.Text = "Update";
			// 
			// Label6
			// 
			this.Label6.Location = new System.Drawing.Point(8, 35);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(132, 20);
			this.Label6.Text = "Terminal Services Port:";
			// 
			// CheckBox13
			// 
			this.CheckBox13.Location = new System.Drawing.Point(8, 8);
			this.CheckBox13.Name = "CheckBox13";
			this.CheckBox13.Size = new System.Drawing.Size(132, 20);
			this.CheckBox13.TabIndex = 0;
			this.CheckBox13.Text = "PIE Pad Scrolling";
			// 
			// TabPage2
			// 
			this.TabPage2.Controls.Add(this.Label25);
			this.TabPage2.Controls.Add(this.Button7);
			this.TabPage2.Controls.Add(this.Button6);
			this.TabPage2.Controls.Add(this.Button5);
			this.TabPage2.Controls.Add(this.Button4);
			this.TabPage2.Controls.Add(this.Button3);
			this.TabPage2.Controls.Add(this.TextBox7);
			this.TabPage2.Controls.Add(this.TextBox6);
			this.TabPage2.Controls.Add(this.TextBox4);
			this.TabPage2.Controls.Add(this.TextBox3);
			this.TabPage2.Controls.Add(this.TextBox2);
			this.TabPage2.Controls.Add(this.TextBox1);
			this.TabPage2.Controls.Add(this.Label8);
			this.TabPage2.Controls.Add(this.Label7);
			this.TabPage2.Controls.Add(this.CheckBox12);
			this.TabPage2.Controls.Add(this.CheckBox11);
			this.TabPage2.Controls.Add(this.Label4);
			this.TabPage2.Controls.Add(this.Label3);
			this.TabPage2.Controls.Add(this.CheckBox10);
			this.TabPage2.Controls.Add(this.Button1);
			this.TabPage2.Controls.Add(this.Label2);
			this.TabPage2.Controls.Add(this.Label5);
			this.TabPage2.Controls.Add(this.Label26);
			this.TabPage2.Location = new System.Drawing.Point(0, 0);
			this.TabPage2.Name = "TabPage2";
			this.TabPage2.Size = new System.Drawing.Size(232, 239);
			this.TabPage2.Text = "Page 2";
			// 
			// Label25
			// 
			this.Label25.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			this.Label25.ForeColor = System.Drawing.Color.Red;
			this.Label25.Location = new System.Drawing.Point(155, 38);
			this.Label25.Name = "Label25";
			this.Label25.Size = new System.Drawing.Size(72, 20);
			this.Label25.Text = "1.03 ROM";
			// 
			// Button7
			// 
			this.Button7.Location = new System.Drawing.Point(161, 203);
			this.Button7.Name = "Button7";
			this.Button7.Size = new System.Drawing.Size(60, 20);
			this.Button7.TabIndex = 28;
			this.Button7.Text = "Update";
			// 
			// Button6
			// 
			this.Button6.Location = new System.Drawing.Point(161, 179);
			this.Button6.Name = "Button6";
			this.Button6.Size = new System.Drawing.Size(60, 20);
			this.Button6.TabIndex = 27;
			this.Button6.Text = "Update";
			// 
			// Button5
			// 
			this.Button5.Location = new System.Drawing.Point(161, 154);
			this.Button5.Name = "Button5";
			this.Button5.Size = new System.Drawing.Size(60, 20);
			this.Button5.TabIndex = 26;
			this.Button5.Text = "Update";
			// 
			// Button4
			// 
			this.Button4.Location = new System.Drawing.Point(161, 131);
			this.Button4.Name = "Button4";
			this.Button4.Size = new System.Drawing.Size(60, 20);
			this.Button4.TabIndex = 25;
			this.Button4.Text = "Update";
			// 
			// Button3
			// 
			this.Button3.Location = new System.Drawing.Point(161, 107);
			this.Button3.Name = "Button3";
			this.Button3.Size = new System.Drawing.Size(60, 20);
			this.Button3.TabIndex = 24;
			this.Button3.Text = "Update";
			// 
			// TextBox7
			// 
			this.TextBox7.Location = new System.Drawing.Point(95, 203);
			this.TextBox7.Name = "TextBox7";
			this.TextBox7.Size = new System.Drawing.Size(61, 21);
			this.TextBox7.TabIndex = 23;
			this.TextBox7.Text = "TextBox7";
			// 
			// TextBox6
			// 
			this.TextBox6.Location = new System.Drawing.Point(95, 179);
			this.TextBox6.Name = "TextBox6";
			this.TextBox6.Size = new System.Drawing.Size(61, 21);
			this.TextBox6.TabIndex = 22;
			this.TextBox6.Text = "TextBox6";
			// 
			// TextBox4
			// 
			this.TextBox4.Location = new System.Drawing.Point(95, 154);
			this.TextBox4.Name = "TextBox4";
			this.TextBox4.Size = new System.Drawing.Size(61, 21);
			this.TextBox4.TabIndex = 16;
			// 
			// TextBox3
			// 
			this.TextBox3.Location = new System.Drawing.Point(95, 107);
			this.TextBox3.Name = "TextBox3";
			this.TextBox3.Size = new System.Drawing.Size(61, 21);
			this.TextBox3.TabIndex = 15;
			// 
			// TextBox2
			// 
			this.TextBox2.Location = new System.Drawing.Point(95, 131);
			this.TextBox2.Name = "TextBox2";
			this.TextBox2.Size = new System.Drawing.Size(61, 21);
			this.TextBox2.TabIndex = 3;
			// 
			// TextBox1
			// 
			this.TextBox1.Location = new System.Drawing.Point(95, 84);
			this.TextBox1.Name = "TextBox1";
			this.TextBox1.Size = new System.Drawing.Size(61, 21);
			this.TextBox1.TabIndex = 0;
			// 
			// Label8
			// 
			this.Label8.Location = new System.Drawing.Point(3, 203);
			this.Label8.Name = "Label8";
			this.Label8.Size = new System.Drawing.Size(100, 20);
			this.Label8.Text = "Camera FPS (S):";
			// 
			// Label7
			// 
			this.Label7.Location = new System.Drawing.Point(3, 179);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(100, 20);
			this.Label7.Text = "Camera FPS (M):";
			// 
			// CheckBox12
			// 
			this.CheckBox12.Location = new System.Drawing.Point(8, 62);
			this.CheckBox12.Name = "CheckBox12";
			this.CheckBox12.Size = new System.Drawing.Size(101, 20);
			this.CheckBox12.TabIndex = 19;
			this.CheckBox12.Text = "Voice Privacy ";
			// 
			// CheckBox11
			// 
			this.CheckBox11.Location = new System.Drawing.Point(8, 35);
			this.CheckBox11.Name = "CheckBox11";
			this.CheckBox11.Size = new System.Drawing.Size(158, 20);
			this.CheckBox11.TabIndex = 18;
			this.CheckBox11.Text = "Time Synchronization";
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(3, 108);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(100, 20);
			this.Label4.Text = "FATFS Cache:";
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(3, 85);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(82, 20);
			this.Label3.Text = "Glyph Cache:";
			// 
			// CheckBox10
			// 
			this.CheckBox10.Location = new System.Drawing.Point(8, 8);
			this.CheckBox10.Name = "CheckBox10";
			this.CheckBox10.Size = new System.Drawing.Size(110, 20);
			this.CheckBox10.TabIndex = 11;
			this.CheckBox10.Text = "Blinking LEDs";
			// 
			// Button1
			// 
			this.Button1.Location = new System.Drawing.Point(161, 85);
			this.Button1.Name = "Button1";
			this.Button1.Size = new System.Drawing.Size(60, 20);
			this.Button1.TabIndex = 2;
			this.Button1.Text = "Update";
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(3, 133);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(91, 20);
			this.Label2.Text = "Keyboard LED:";
			// 
			// Label5
			// 
			this.Label5.Location = new System.Drawing.Point(3, 155);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(100, 20);
			this.Label5.Text = "Camera FPS (L):";
			// 
			// Label26
			// 
			this.Label26.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			this.Label26.ForeColor = System.Drawing.Color.Red;
			this.Label26.Location = new System.Drawing.Point(110, 65);
			this.Label26.Name = "Label26";
			this.Label26.Size = new System.Drawing.Size(72, 20);
			this.Label26.Text = "1.03 ROM";
			// 
			// TabPage1
			// 
			this.TabPage1.AutoScroll = true;
			this.TabPage1.Controls.Add(this.CheckBox9);
			this.TabPage1.Controls.Add(this.CheckBox8);
			this.TabPage1.Controls.Add(this.CheckBox7);
			this.TabPage1.Controls.Add(this.CheckBox6);
			this.TabPage1.Controls.Add(this.CheckBox5);
			this.TabPage1.Controls.Add(this.CheckBox4);
			this.TabPage1.Controls.Add(this.CheckBox3);
			this.TabPage1.Controls.Add(this.CheckBox2);
			this.TabPage1.Controls.Add(this.CheckBox1);
			this.TabPage1.Location = new System.Drawing.Point(0, 0);
			this.TabPage1.Name = "TabPage1";
			this.TabPage1.Size = new System.Drawing.Size(240, 242);
			this.TabPage1.Text = "Page 1";
			// 
			// CheckBox9
			// 
			this.CheckBox9.Location = new System.Drawing.Point(8, 214);
			this.CheckBox9.Name = "CheckBox9";
			this.CheckBox9.Size = new System.Drawing.Size(100, 20);
			this.CheckBox9.TabIndex = 15;
			this.CheckBox9.Text = "GPS Icon";
			// 
			// CheckBox8
			// 
			this.CheckBox8.Location = new System.Drawing.Point(8, 187);
			this.CheckBox8.Name = "CheckBox8";
			this.CheckBox8.Size = new System.Drawing.Size(153, 20);
			this.CheckBox8.TabIndex = 14;
			this.CheckBox8.Text = "Flight Mode Disabled";
			// 
			// CheckBox7
			// 
			this.CheckBox7.Location = new System.Drawing.Point(8, 160);
			this.CheckBox7.Name = "CheckBox7";
			this.CheckBox7.Size = new System.Drawing.Size(100, 20);
			this.CheckBox7.TabIndex = 13;
			this.CheckBox7.Text = "Power Icon";
			// 
			// CheckBox6
			// 
			this.CheckBox6.Location = new System.Drawing.Point(8, 133);
			this.CheckBox6.Name = "CheckBox6";
			this.CheckBox6.Size = new System.Drawing.Size(153, 20);
			this.CheckBox6.TabIndex = 12;
			this.CheckBox6.Text = "Wireless Manager Icon";
			// 
			// CheckBox5
			// 
			this.CheckBox5.Location = new System.Drawing.Point(8, 107);
			this.CheckBox5.Name = "CheckBox5";
			this.CheckBox5.Size = new System.Drawing.Size(153, 20);
			this.CheckBox5.TabIndex = 9;
			this.CheckBox5.Text = "Screen Rotation Icon";
			// 
			// CheckBox4
			// 
			this.CheckBox4.Location = new System.Drawing.Point(8, 81);
			this.CheckBox4.Name = "CheckBox4";
			this.CheckBox4.Size = new System.Drawing.Size(100, 20);
			this.CheckBox4.TabIndex = 8;
			this.CheckBox4.Text = "PIE as IE6";
			// 
			// CheckBox3
			// 
			this.CheckBox3.Location = new System.Drawing.Point(8, 55);
			this.CheckBox3.Name = "CheckBox3";
			this.CheckBox3.Size = new System.Drawing.Size(164, 20);
			this.CheckBox3.TabIndex = 7;
			this.CheckBox3.Text = "EVDO Disconnect/Time";
			// 
			// CheckBox2
			// 
			this.CheckBox2.Location = new System.Drawing.Point(8, 29);
			this.CheckBox2.Name = "CheckBox2";
			this.CheckBox2.Size = new System.Drawing.Size(140, 20);
			this.CheckBox2.TabIndex = 6;
			this.CheckBox2.Text = "EVDO Always On";
			// 
			// CheckBox1
			// 
			this.CheckBox1.Location = new System.Drawing.Point(7, 3);
			this.CheckBox1.Name = "CheckBox1";
			this.CheckBox1.Size = new System.Drawing.Size(164, 20);
			this.CheckBox1.TabIndex = 5;
			this.CheckBox1.Text = "No SMS Sent Notification";
			// 
			// TabControl1
			// 
			this.TabControl1.Controls.Add(this.TabPage1);
			this.TabControl1.Controls.Add(this.TabPage2);
			this.TabControl1.Controls.Add(this.TabPage3);
			this.TabControl1.Controls.Add(this.TabPage4);
			this.TabControl1.Controls.Add(this.TabPage5);
			this.TabControl1.Controls.Add(this.TabPage7);
			this.TabControl1.Controls.Add(this.TabPage6);
			this.TabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.TabControl1.Location = new System.Drawing.Point(0, 3);
			this.TabControl1.Name = "TabControl1";
			this.TabControl1.SelectedIndex = 0;
			this.TabControl1.Size = new System.Drawing.Size(240, 265);
			this.TabControl1.TabIndex = 0;
			// 
			// TabPage6
			// 
			this.TabPage6.Controls.Add(this.CheckBox28);
			this.TabPage6.Controls.Add(this.CheckBox27);
			this.TabPage6.Controls.Add(this.Button17);
			this.TabPage6.Controls.Add(this.TextBox17);
			this.TabPage6.Controls.Add(this.Label24);
			this.TabPage6.Controls.Add(this.CheckBox26);
			this.TabPage6.Controls.Add(this.Button16);
			this.TabPage6.Controls.Add(this.TextBox16);
			this.TabPage6.Controls.Add(this.Label23);
			this.TabPage6.Location = new System.Drawing.Point(0, 0);
			this.TabPage6.Name = "TabPage6";
			this.TabPage6.Size = new System.Drawing.Size(240, 242);
			this.TabPage6.Text = "Page 7";
			// 
			// CheckBox27
			// 
			this.CheckBox27.Location = new System.Drawing.Point(7, 127);
			this.CheckBox27.Name = "CheckBox27";
			this.CheckBox27.Size = new System.Drawing.Size(226, 20);
			this.CheckBox27.TabIndex = 15;
			this.CheckBox27.Text = "Always ask where to install";
			// 
			// Button17
			// 
			this.Button17.Location = new System.Drawing.Point(161, 77);
			this.Button17.Name = "Button17";
			this.Button17.Size = new System.Drawing.Size(72, 20);
			this.Button17.TabIndex = 14;
			this.Button17.Text = "Update";
			// 
			// TextBox17
			// 
			this.TextBox17.Location = new System.Drawing.Point(7, 100);
			this.TextBox17.Name = "TextBox17";
			this.TextBox17.Size = new System.Drawing.Size(226, 21);
			this.TextBox17.TabIndex = 13;
			// 
			// Label24
			// 
			this.Label24.Location = new System.Drawing.Point(7, 77);
			this.Label24.Name = "Label24";
			this.Label24.Size = new System.Drawing.Size(119, 20);
			this.Label24.Text = "Custom Today text:";
			// 
			// CheckBox26
			// 
			this.CheckBox26.Location = new System.Drawing.Point(7, 54);
			this.CheckBox26.Name = "CheckBox26";
			this.CheckBox26.Size = new System.Drawing.Size(140, 20);
			this.CheckBox26.TabIndex = 11;
			this.CheckBox26.Text = "Remove Phone Skin";
			// 
			// Button16
			// 
			this.Button16.Location = new System.Drawing.Point(161, 4);
			this.Button16.Name = "Button16";
			this.Button16.Size = new System.Drawing.Size(72, 20);
			this.Button16.TabIndex = 10;
			this.Button16.Text = "Update";
			// 
			// TextBox16
			// 
			this.TextBox16.Location = new System.Drawing.Point(7, 27);
			this.TextBox16.Name = "TextBox16";
			this.TextBox16.Size = new System.Drawing.Size(226, 21);
			this.TextBox16.TabIndex = 1;
			// 
			// Label23
			// 
			this.Label23.Location = new System.Drawing.Point(7, 4);
			this.Label23.Name = "Label23";
			this.Label23.Size = new System.Drawing.Size(111, 20);
			this.Label23.Text = "Ringtone Location:";
			// 
			// CheckBox28
			// 
			this.CheckBox28.Location = new System.Drawing.Point(7, 153);
			this.CheckBox28.Name = "CheckBox28";
			this.CheckBox28.Size = new System.Drawing.Size(186, 20);
			this.CheckBox28.TabIndex = 18;
			this.CheckBox28.Text = "Admin-Forced Screen Lock";
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.TabControl1);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "PPC-6700 Hacks";
			this.TabPage7.ResumeLayout(false);
			this.TabPage5.ResumeLayout(false);
			this.TabPage4.ResumeLayout(false);
			this.Panel1.ResumeLayout(false);
			this.TabPage3.ResumeLayout(false);
			this.TabPage2.ResumeLayout(false);
			this.TabPage1.ResumeLayout(false);
			this.TabControl1.ResumeLayout(false);
			this.TabPage6.ResumeLayout(false);
			this.ResumeLayout(false);

		}


	}
}
