namespace SlideSound {
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	partial class Form1 {
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.Button Button1;
		internal System.Windows.Forms.Button Button4;
		internal System.Windows.Forms.OpenFileDialog OpenFileDialog1;
		internal System.Windows.Forms.Button Button6;
		internal System.Windows.Forms.CheckBox CheckBox1;
		internal System.Windows.Forms.CheckBox playSounds;
		internal System.Windows.Forms.CheckBox CheckBox2;
		internal System.Windows.Forms.ComboBox ComboBox1;
		internal System.Windows.Forms.TextBox TextBox1;
		internal System.Windows.Forms.Button Button2;
		internal System.Windows.Forms.MainMenu MainMenu1;
		internal Microsoft.WindowsCE.Forms.InputPanel InputPanel1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Label1 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Button1 = new System.Windows.Forms.Button();
			this.Button4 = new System.Windows.Forms.Button();
			this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.Button6 = new System.Windows.Forms.Button();
			this.CheckBox1 = new System.Windows.Forms.CheckBox();
			this.playSounds = new System.Windows.Forms.CheckBox();
			this.CheckBox2 = new System.Windows.Forms.CheckBox();
			this.ComboBox1 = new System.Windows.Forms.ComboBox();
			this.TextBox1 = new System.Windows.Forms.TextBox();
			this.Button2 = new System.Windows.Forms.Button();
			this.MainMenu1 = new System.Windows.Forms.MainMenu();
			this.InputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.SuspendLayout();
			// 
			// Label1
			// 
			this.Label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.Label1.Location = new System.Drawing.Point(14, 36);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(53, 18);
			this.Label1.Text = "Sound:";
			// 
			// Label2
			// 
			this.Label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.Label2.Location = new System.Drawing.Point(14, 11);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(49, 18);
			this.Label2.Text = "Event:";
			// 
			// Button1
			// 
			this.Button1.Location = new System.Drawing.Point(171, 84);
			this.Button1.Name = "Button1";
			this.Button1.Size = new System.Drawing.Size(41, 21);
			this.Button1.TabIndex = 2;
			this.Button1.Text = "Play";
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			// 
			// Button4
			// 
			this.Button4.Location = new System.Drawing.Point(171, 57);
			this.Button4.Name = "Button4";
			this.Button4.Size = new System.Drawing.Size(41, 21);
			this.Button4.TabIndex = 1;
			this.Button4.Text = "...";
			this.Button4.Click += new System.EventHandler(this.Button4_Click);
			// 
			// OpenFileDialog1
			// 
			this.OpenFileDialog1.Filter = "WAV|*.wav";
			// 
			// Button6
			// 
			this.Button6.Location = new System.Drawing.Point(29, 178);
			this.Button6.Name = "Button6";
			this.Button6.Size = new System.Drawing.Size(166, 22);
			this.Button6.TabIndex = 17;
			this.Button6.Text = "Stop SlideSound Service";
			this.Button6.Click += new System.EventHandler(this.Button6_Click);
			// 
			// CheckBox1
			// 
			this.CheckBox1.Location = new System.Drawing.Point(29, 150);
			this.CheckBox1.Name = "CheckBox1";
			this.CheckBox1.Size = new System.Drawing.Size(156, 22);
			this.CheckBox1.TabIndex = 20;
			this.CheckBox1.Text = "Run Service On Startup";
			this.CheckBox1.Click += new System.EventHandler(this.CheckBox1_Click);
			// 
			// playSounds
			// 
			this.playSounds.Location = new System.Drawing.Point(11, 109);
			this.playSounds.Name = "playSounds";
			this.playSounds.Size = new System.Drawing.Size(104, 35);
			this.playSounds.TabIndex = 23;
			this.playSounds.Text = "Play Sounds";
			this.playSounds.CheckStateChanged += new System.EventHandler(this.playSounds_CheckStateChanged);
			// 
			// CheckBox2
			// 
			this.CheckBox2.Location = new System.Drawing.Point(127, 109);
			this.CheckBox2.Name = "CheckBox2";
			this.CheckBox2.Size = new System.Drawing.Size(104, 35);
			this.CheckBox2.TabIndex = 24;
			this.CheckBox2.Text = "Run Program";
			this.CheckBox2.CheckStateChanged += new System.EventHandler(this.CheckBox2_CheckStateChanged);
			// 
			// ComboBox1
			// 
			this.ComboBox1.Items.Add("SlideOut Sound");
			this.ComboBox1.Items.Add("SlideIn Sound");
			this.ComboBox1.Items.Add("SlideOut Program");
			this.ComboBox1.Items.Add("SlideIn Program");
			this.ComboBox1.Location = new System.Drawing.Point(62, 7);
			this.ComboBox1.Name = "ComboBox1";
			this.ComboBox1.Size = new System.Drawing.Size(150, 22);
			this.ComboBox1.TabIndex = 25;
			this.ComboBox1.SelectedIndexChanged += new System.EventHandler(this.ComboBox1_SelectedIndexChanged);
			// 
			// TextBox1
			// 
			this.TextBox1.Location = new System.Drawing.Point(14, 57);
			this.TextBox1.Name = "TextBox1";
			this.TextBox1.Size = new System.Drawing.Size(151, 21);
			this.TextBox1.TabIndex = 28;
			this.TextBox1.TextChanged += new System.EventHandler(this.TextBox1_TextChanged);
			// 
			// Button2
			// 
			this.Button2.Location = new System.Drawing.Point(14, 84);
			this.Button2.Name = "Button2";
			this.Button2.Size = new System.Drawing.Size(41, 21);
			this.Button2.TabIndex = 31;
			this.Button2.Text = "Set";
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.Button2);
			this.Controls.Add(this.TextBox1);
			this.Controls.Add(this.ComboBox1);
			this.Controls.Add(this.CheckBox2);
			this.Controls.Add(this.playSounds);
			this.Controls.Add(this.CheckBox1);
			this.Controls.Add(this.Button6);
			this.Controls.Add(this.Button4);
			this.Controls.Add(this.Button1);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Menu = this.MainMenu1;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.Text = "SlideSound";
			this.ResumeLayout(false);
		}
	}
}
