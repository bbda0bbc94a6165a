namespace PPC6700hack
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using OpenNETCF.Windows.Forms;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        internal virtual Label Label6
        {
            get
            {
                return this._Label6;
            }
            set
            {
                this._Label6 = value;
            }
        }
        internal virtual CheckBox CheckBox13
        {
            get
            {
                return this._CheckBox13;
            }
            set
            {
                if (this._CheckBox13 != null)
                {
                    this._CheckBox13.CheckStateChanged -= new EventHandler(this.CheckBox13_CheckStateChanged);
                }
                this._CheckBox13 = value;
                if (this._CheckBox13 != null)
                {
                    this._CheckBox13.CheckStateChanged += new EventHandler(this.CheckBox13_CheckStateChanged);
                }
            }
        }
        internal virtual TabPage TabPage2
        {
            get
            {
                return this._TabPage2;
            }
            set
            {
                this._TabPage2 = value;
            }
        }
        internal virtual Button Button7
        {
            get
            {
                return this._Button7;
            }
            set
            {
                if (this._Button7 != null)
                {
                    this._Button7.Click -= new EventHandler(this.Button7_Click);
                }
                this._Button7 = value;
                if (this._Button7 != null)
                {
                    this._Button7.Click += new EventHandler(this.Button7_Click);
                }
            }
        }
        internal virtual Button Button6
        {
            get
            {
                return this._Button6;
            }
            set
            {
                if (this._Button6 != null)
                {
                    this._Button6.Click -= new EventHandler(this.Button6_Click);
                }
                this._Button6 = value;
                if (this._Button6 != null)
                {
                    this._Button6.Click += new EventHandler(this.Button6_Click);
                }
            }
        }
        internal virtual Button Button5
        {
            get
            {
                return this._Button5;
            }
            set
            {
                if (this._Button5 != null)
                {
                    this._Button5.Click -= new EventHandler(this.Button5_Click);
                }
                this._Button5 = value;
                if (this._Button5 != null)
                {
                    this._Button5.Click += new EventHandler(this.Button5_Click);
                }
            }
        }
        internal virtual Button Button4
        {
            get
            {
                return this._Button4;
            }
            set
            {
                if (this._Button4 != null)
                {
                    this._Button4.Click -= new EventHandler(this.Button4_Click);
                }
                this._Button4 = value;
                if (this._Button4 != null)
                {
                    this._Button4.Click += new EventHandler(this.Button4_Click);
                }
            }
        }
        internal virtual Button Button3
        {
            get
            {
                return this._Button3;
            }
            set
            {
                if (this._Button3 != null)
                {
                    this._Button3.Click -= new EventHandler(this.Button3_Click);
                }
                this._Button3 = value;
                if (this._Button3 != null)
                {
                    this._Button3.Click += new EventHandler(this.Button3_Click);
                }
            }
        }
        internal virtual TextBox TextBox7
        {
            get
            {
                return this._TextBox7;
            }
            set
            {
                this._TextBox7 = value;
            }
        }
        internal virtual TextBox TextBox6
        {
            get
            {
                return this._TextBox6;
            }
            set
            {
                this._TextBox6 = value;
            }
        }
        internal virtual TextBox TextBox4
        {
            get
            {
                return this._TextBox4;
            }
            set
            {
                this._TextBox4 = value;
            }
        }
        internal virtual TextBox TextBox3
        {
            get
            {
                return this._TextBox3;
            }
            set
            {
                this._TextBox3 = value;
            }
        }
        internal virtual TextBox TextBox2
        {
            get
            {
                return this._TextBox2;
            }
            set
            {
                this._TextBox2 = value;
            }
        }
        internal virtual TextBox TextBox1
        {
            get
            {
                return this._TextBox1;
            }
            set
            {
                this._TextBox1 = value;
            }
        }
        internal virtual Label Label8
        {
            get
            {
                return this._Label8;
            }
            set
            {
                this._Label8 = value;
            }
        }
        internal virtual Label Label7
        {
            get
            {
                return this._Label7;
            }
            set
            {
                this._Label7 = value;
            }
        }
        internal virtual CheckBox CheckBox12
        {
            get
            {
                return this._CheckBox12;
            }
            set
            {
                if (this._CheckBox12 != null)
                {
                    this._CheckBox12.CheckStateChanged -= new EventHandler(this.CheckBox12_CheckStateChanged);
                }
                this._CheckBox12 = value;
                if (this._CheckBox12 != null)
                {
                    this._CheckBox12.CheckStateChanged += new EventHandler(this.CheckBox12_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox11
        {
            get
            {
                return this._CheckBox11;
            }
            set
            {
                if (this._CheckBox11 != null)
                {
                    this._CheckBox11.CheckStateChanged -= new EventHandler(this.CheckBox11_CheckStateChanged);
                }
                this._CheckBox11 = value;
                if (this._CheckBox11 != null)
                {
                    this._CheckBox11.CheckStateChanged += new EventHandler(this.CheckBox11_CheckStateChanged);
                }
            }
        }
        internal virtual Label Label4
        {
            get
            {
                return this._Label4;
            }
            set
            {
                this._Label4 = value;
            }
        }
        internal virtual Label Label3
        {
            get
            {
                return this._Label3;
            }
            set
            {
                this._Label3 = value;
            }
        }
        internal virtual CheckBox CheckBox10
        {
            get
            {
                return this._CheckBox10;
            }
            set
            {
                if (this._CheckBox10 != null)
                {
                    this._CheckBox10.CheckStateChanged -= new EventHandler(this.CheckBox10_CheckStateChanged);
                }
                this._CheckBox10 = value;
                if (this._CheckBox10 != null)
                {
                    this._CheckBox10.CheckStateChanged += new EventHandler(this.CheckBox10_CheckStateChanged);
                }
            }
        }
        internal virtual Button Button1
        {
            get
            {
                return this._Button1;
            }
            set
            {
                if (this._Button1 != null)
                {
                    this._Button1.Click -= new EventHandler(this.Button1_Click);
                }
                this._Button1 = value;
                if (this._Button1 != null)
                {
                    this._Button1.Click += new EventHandler(this.Button1_Click);
                }
            }
        }
        internal virtual Label Label2
        {
            get
            {
                return this._Label2;
            }
            set
            {
                this._Label2 = value;
            }
        }
        internal virtual Label Label5
        {
            get
            {
                return this._Label5;
            }
            set
            {
                this._Label5 = value;
            }
        }
        internal virtual TabPage TabPage1
        {
            get
            {
                return this._TabPage1;
            }
            set
            {
                this._TabPage1 = value;
            }
        }
        internal virtual CheckBox CheckBox9
        {
            get
            {
                return this._CheckBox9;
            }
            set
            {
                if (this._CheckBox9 != null)
                {
                    this._CheckBox9.CheckStateChanged -= new EventHandler(this.CheckBox9_CheckStateChanged);
                }
                this._CheckBox9 = value;
                if (this._CheckBox9 != null)
                {
                    this._CheckBox9.CheckStateChanged += new EventHandler(this.CheckBox9_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox8
        {
            get
            {
                return this._CheckBox8;
            }
            set
            {
                if (this._CheckBox8 != null)
                {
                    this._CheckBox8.CheckStateChanged -= new EventHandler(this.CheckBox8_CheckStateChanged);
                }
                this._CheckBox8 = value;
                if (this._CheckBox8 != null)
                {
                    this._CheckBox8.CheckStateChanged += new EventHandler(this.CheckBox8_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox7
        {
            get
            {
                return this._CheckBox7;
            }
            set
            {
                if (this._CheckBox7 != null)
                {
                    this._CheckBox7.CheckStateChanged -= new EventHandler(this.CheckBox7_CheckStateChanged);
                }
                this._CheckBox7 = value;
                if (this._CheckBox7 != null)
                {
                    this._CheckBox7.CheckStateChanged += new EventHandler(this.CheckBox7_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox6
        {
            get
            {
                return this._CheckBox6;
            }
            set
            {
                if (this._CheckBox6 != null)
                {
                    this._CheckBox6.CheckStateChanged -= new EventHandler(this.CheckBox6_CheckStateChanged);
                }
                this._CheckBox6 = value;
                if (this._CheckBox6 != null)
                {
                    this._CheckBox6.CheckStateChanged += new EventHandler(this.CheckBox6_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox5
        {
            get
            {
                return this._CheckBox5;
            }
            set
            {
                if (this._CheckBox5 != null)
                {
                    this._CheckBox5.CheckStateChanged -= new EventHandler(this.CheckBox5_CheckStateChanged);
                }
                this._CheckBox5 = value;
                if (this._CheckBox5 != null)
                {
                    this._CheckBox5.CheckStateChanged += new EventHandler(this.CheckBox5_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox4
        {
            get
            {
                return this._CheckBox4;
            }
            set
            {
                if (this._CheckBox4 != null)
                {
                    this._CheckBox4.CheckStateChanged -= new EventHandler(this.CheckBox4_CheckStateChanged);
                }
                this._CheckBox4 = value;
                if (this._CheckBox4 != null)
                {
                    this._CheckBox4.CheckStateChanged += new EventHandler(this.CheckBox4_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox3
        {
            get
            {
                return this._CheckBox3;
            }
            set
            {
                if (this._CheckBox3 != null)
                {
                    this._CheckBox3.CheckStateChanged -= new EventHandler(this.CheckBox3_CheckStateChanged);
                }
                this._CheckBox3 = value;
                if (this._CheckBox3 != null)
                {
                    this._CheckBox3.CheckStateChanged += new EventHandler(this.CheckBox3_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox2
        {
            get
            {
                return this._CheckBox2;
            }
            set
            {
                if (this._CheckBox2 != null)
                {
                    this._CheckBox2.CheckStateChanged -= new EventHandler(this.CheckBox2_CheckStateChanged);
                }
                this._CheckBox2 = value;
                if (this._CheckBox2 != null)
                {
                    this._CheckBox2.CheckStateChanged += new EventHandler(this.CheckBox2_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox1
        {
            get
            {
                return this._CheckBox1;
            }
            set
            {
                if (this._CheckBox1 != null)
                {
                    this._CheckBox1.CheckStateChanged -= new EventHandler(this.CheckBox1_CheckStateChanged);
                }
                this._CheckBox1 = value;
                if (this._CheckBox1 != null)
                {
                    this._CheckBox1.CheckStateChanged += new EventHandler(this.CheckBox1_CheckStateChanged);
                }
            }
        }
        internal virtual TabControl TabControl1
        {
            get
            {
                return this._TabControl1;
            }
            set
            {
                this._TabControl1 = value;
            }
        }
        internal virtual CheckBox CheckBox23
        {
            get
            {
                return this._CheckBox23;
            }
            set
            {
                if (this._CheckBox23 != null)
                {
                    this._CheckBox23.CheckStateChanged -= new EventHandler(this.CheckBox23_CheckStateChanged);
                }
                this._CheckBox23 = value;
                if (this._CheckBox23 != null)
                {
                    this._CheckBox23.CheckStateChanged += new EventHandler(this.CheckBox23_CheckStateChanged);
                }
            }
        }
        internal virtual CheckBox CheckBox24
        {
            get
            {
                return this._CheckBox24;
            }
            set
            {
                if (this._CheckBox24 != null)
                {
                    this._CheckBox24.CheckStateChanged -= new EventHandler(this.CheckBox24_CheckStateChanged);
                }
                this._CheckBox24 = value;
                if (this._CheckBox24 != null)
                {
                    this._CheckBox24.CheckStateChanged += new EventHandler(this.CheckBox24_CheckStateChanged);
                }
            }
        }
        internal virtual Button Button15
        {
            get
            {
                return this._Button15;
            }
            set
            {
                if (this._Button15 != null)
                {
                    this._Button15.Click -= new EventHandler(this.Button15_Click_1);
                }
                this._Button15 = value;
                if (this._Button15 != null)
                {
                    this._Button15.Click += new EventHandler(this.Button15_Click_1);
                }
            }
        }
        internal virtual TextBox TextBox15
        {
            get
            {
                return this._TextBox15;
            }
            set
            {
                this._TextBox15 = value;
            }
        }
        internal virtual Label Label22
        {
            get
            {
                return this._Label22;
            }
            set
            {
                this._Label22 = value;
            }
        }
        internal virtual CheckBox CheckBox25
        {
            get
            {
                return this._CheckBox25;
            }
            set
            {
                if (this._CheckBox25 != null)
                {
                    this._CheckBox25.CheckStateChanged -= new EventHandler(this.CheckBox25_CheckStateChanged);
                }
                this._CheckBox25 = value;
                if (this._CheckBox25 != null)
                {
                    this._CheckBox25.CheckStateChanged += new EventHandler(this.CheckBox25_CheckStateChanged);
                }
            }
        }
        internal virtual TabPage TabPage6
        {
            get
            {
                return this._TabPage6;
            }
            set
            {
                this._TabPage6 = value;
            }
        }
        internal virtual Button Button16
        {
            get
            {
                return this._Button16;
            }
            set
            {
                if (this._Button16 != null)
                {
                    this._Button16.Click -= new EventHandler(this.Button16_Click);
                }
                this._Button16 = value;
                if (this._Button16 != null)
                {
                    this._Button16.Click += new EventHandler(this.Button16_Click);
                }
            }
        }
        internal virtual TextBox TextBox16
        {
            get
            {
                return this._TextBox16;
            }
            set
            {
                this._TextBox16 = value;
            }
        }
        internal virtual Label Label23
        {
            get
            {
                return this._Label23;
            }
            set
            {
                this._Label23 = value;
            }
        }
        internal virtual CheckBox CheckBox26
        {
            get
            {
                return this._CheckBox26;
            }
            set
            {
                if (this._CheckBox26 != null)
                {
                    this._CheckBox26.CheckStateChanged -= new EventHandler(this.CheckBox26_CheckStateChanged);
                }
                this._CheckBox26 = value;
                if (this._CheckBox26 != null)
                {
                    this._CheckBox26.CheckStateChanged += new EventHandler(this.CheckBox26_CheckStateChanged);
                }
            }
        }
        internal virtual Button Button17
        {
            get
            {
                return this._Button17;
            }
            set
            {
                if (this._Button17 != null)
                {
                    this._Button17.Click -= new EventHandler(this.Button17_Click);
                }
                this._Button17 = value;
                if (this._Button17 != null)
                {
                    this._Button17.Click += new EventHandler(this.Button17_Click);
                }
            }
        }
        internal virtual TextBox TextBox17
        {
            get
            {
                return this._TextBox17;
            }
            set
            {
                this._TextBox17 = value;
            }
        }
        internal virtual Label Label24
        {
            get
            {
                return this._Label24;
            }
            set
            {
                this._Label24 = value;
            }
        }
        internal virtual CheckBox CheckBox27
        {
            get
            {
                return this._CheckBox27;
            }
            set
            {
                if (this._CheckBox27 != null)
                {
                    this._CheckBox27.CheckStateChanged -= new EventHandler(this.CheckBox27_CheckStateChanged);
                }
                this._CheckBox27 = value;
                if (this._CheckBox27 != null)
                {
                    this._CheckBox27.CheckStateChanged += new EventHandler(this.CheckBox27_CheckStateChanged);
                }
            }
        }
        internal virtual Label Label28
        {
            get
            {
                return this._Label28;
            }
            set
            {
                this._Label28 = value;
            }
        }
        internal virtual Label Label27
        {
            get
            {
                return this._Label27;
            }
            set
            {
                this._Label27 = value;
            }
        }
        internal virtual Label Label25
        {
            get
            {
                return this._Label25;
            }
            set
            {
                this._Label25 = value;
            }
        }
        internal virtual Label Label26
        {
            get
            {
                return this._Label26;
            }
            set
            {
                this._Label26 = value;
            }
        }
        internal virtual CheckBox CheckBox28
        {
            get
            {
                return this._CheckBox28;
            }
            set
            {
                if (this._CheckBox28 != null)
                {
                    this._CheckBox28.CheckStateChanged -= new EventHandler(this.CheckBox28_CheckStateChanged);
                }
                this._CheckBox28 = value;
                if (this._CheckBox28 != null)
                {
                    this._CheckBox28.CheckStateChanged += new EventHandler(this.CheckBox28_CheckStateChanged);
                }
            }
        }
        internal virtual OpenNETCF.Windows.Forms.NotifyIcon notifyIcon1
        {
            get
            {
                return this._notifyIcon1;
            }
            set
            {
                if (this._notifyIcon1 != null)
                {
                    this._notifyIcon1.Click -= new EventHandler(this.notifyicon1_click);
                }
                this._notifyIcon1 = value;
                if (this._notifyIcon1 != null)
                {
                    this._notifyIcon1.Click += new EventHandler(this.notifyicon1_click);
                }
            }
        }

        private void MenuItem2_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
