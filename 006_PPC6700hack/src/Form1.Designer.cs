namespace PPC6700hack
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.WindowsCE.Forms;

    [DesignerGenerated]
    public partial class Form1 : Form
    {
        // Properties
        internal virtual MenuItem MenuItem1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._MenuItem1 = value;
            }
        }

        internal virtual MenuItem MenuItem2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MenuItem2_Click);
                if (_MenuItem2 != null)
                {
                    _MenuItem2.Click -= eventHandler;
                }
                this._MenuItem2 = value;
                if (_MenuItem2 != null)
                {
                    _MenuItem2.Click += eventHandler;
                }
            }
        }

        internal virtual MenuItem MenuItem3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem3;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MenuItem3_Click);
                if (_MenuItem3 != null)
                {
                    _MenuItem3.Click -= eventHandler;
                }
                this._MenuItem3 = value;
                if (_MenuItem3 != null)
                {
                    _MenuItem3.Click += eventHandler;
                }
            }
        }

        internal virtual Notification Notification1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Notification1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Notification1 = value;
            }
        }

        internal virtual MenuItem MenuItem4
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem4;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MenuItem4_Click);
                if (_MenuItem4 != null)
                {
                    _MenuItem4.Click -= eventHandler;
                }
                this._MenuItem4 = value;
                if (_MenuItem4 != null)
                {
                    _MenuItem4.Click += eventHandler;
                }
            }
        }

        internal virtual MenuItem MenuItem5
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem5;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MenuItem5_Click);
                if (_MenuItem5 != null)
                {
                    _MenuItem5.Click -= eventHandler;
                }
                this._MenuItem5 = value;
                if (_MenuItem5 != null)
                {
                    _MenuItem5.Click += eventHandler;
                }
            }
        }

        internal virtual MenuItem MenuItem6
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem6;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MenuItem6_Click);
                if (_MenuItem6 != null)
                {
                    _MenuItem6.Click -= eventHandler;
                }
                this._MenuItem6 = value;
                if (_MenuItem6 != null)
                {
                    _MenuItem6.Click += eventHandler;
                }
            }
        }

        internal virtual MenuItem MenuItem7
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem7;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._MenuItem7 = value;
            }
        }

        internal virtual MenuItem MenuItem9
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem9;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MenuItem9_Click);
                if (_MenuItem9 != null)
                {
                    _MenuItem9.Click -= eventHandler;
                }
                this._MenuItem9 = value;
                if (_MenuItem9 != null)
                {
                    _MenuItem9.Click += eventHandler;
                }
            }
        }

        internal virtual ContextMenu ContextMenu1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ContextMenu1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._ContextMenu1 = value;
            }
        }

        internal virtual MenuItem MenuItem10
        {
            [DebuggerNonUserCode]
            get
            {
                return this._MenuItem10;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._MenuItem10 = value;
            }
        }

        internal virtual TabPage TabPage7
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TabPage7;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TabPage7 = value;
            }
        }

        internal virtual CheckBox CheckBox22
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox22;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox22_CheckStateChanged);
                if (_CheckBox22 != null)
                {
                    _CheckBox22.CheckStateChanged -= eventHandler;
                }
                this._CheckBox22 = value;
                if (_CheckBox22 != null)
                {
                    _CheckBox22.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual Label Label21
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label21;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label21 = value;
            }
        }

        internal virtual CheckBox CheckBox21
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox21;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox21_CheckStateChanged);
                if (_CheckBox21 != null)
                {
                    _CheckBox21.CheckStateChanged -= eventHandler;
                }
                this._CheckBox21 = value;
                if (_CheckBox21 != null)
                {
                    _CheckBox21.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual CheckBox CheckBox20
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox20;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox20_CheckStateChanged);
                if (_CheckBox20 != null)
                {
                    _CheckBox20.CheckStateChanged -= eventHandler;
                }
                this._CheckBox20 = value;
                if (_CheckBox20 != null)
                {
                    _CheckBox20.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual CheckBox CheckBox19
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox19;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox19_CheckStateChanged);
                if (_CheckBox19 != null)
                {
                    _CheckBox19.CheckStateChanged -= eventHandler;
                }
                this._CheckBox19 = value;
                if (_CheckBox19 != null)
                {
                    _CheckBox19.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual TabPage TabPage5
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TabPage5;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TabPage5 = value;
            }
        }

        internal virtual CheckBox CheckBox18
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox18;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox18_CheckStateChanged);
                if (_CheckBox18 != null)
                {
                    _CheckBox18.CheckStateChanged -= eventHandler;
                }
                this._CheckBox18 = value;
                if (_CheckBox18 != null)
                {
                    _CheckBox18.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual Label Label19
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label19;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label19 = value;
            }
        }

        internal virtual ListBox ListBox5
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ListBox5;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.ListBox5_SelectedIndexChanged);
                if (_ListBox5 != null)
                {
                    _ListBox5.SelectedIndexChanged -= eventHandler;
                }
                this._ListBox5 = value;
                if (_ListBox5 != null)
                {
                    _ListBox5.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual Label Label18
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label18;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label18 = value;
            }
        }

        internal virtual ListBox ListBox4
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ListBox4;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.ListBox4_SelectedIndexChanged);
                if (_ListBox4 != null)
                {
                    _ListBox4.SelectedIndexChanged -= eventHandler;
                }
                this._ListBox4 = value;
                if (_ListBox4 != null)
                {
                    _ListBox4.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual Label Label17
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label17;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label17 = value;
            }
        }

        internal virtual ListBox ListBox3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ListBox3;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.ListBox3_SelectedIndexChanged);
                if (_ListBox3 != null)
                {
                    _ListBox3.SelectedIndexChanged -= eventHandler;
                }
                this._ListBox3 = value;
                if (_ListBox3 != null)
                {
                    _ListBox3.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual ListBox ListBox2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ListBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.ListBox2_SelectedIndexChanged);
                if (_ListBox2 != null)
                {
                    _ListBox2.SelectedIndexChanged -= eventHandler;
                }
                this._ListBox2 = value;
                if (_ListBox2 != null)
                {
                    _ListBox2.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual Label Label16
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label16;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label16 = value;
            }
        }

        internal virtual CheckBox CheckBox17
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox17;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox17_CheckStateChanged);
                if (_CheckBox17 != null)
                {
                    _CheckBox17.CheckStateChanged -= eventHandler;
                }
                this._CheckBox17 = value;
                if (_CheckBox17 != null)
                {
                    _CheckBox17.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual TabPage TabPage4
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TabPage4;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TabPage4 = value;
            }
        }

        internal virtual Panel Panel1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Panel1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Panel1 = value;
            }
        }

        internal virtual Label Label20
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label20;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label20 = value;
            }
        }

        internal virtual ListBox ListBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ListBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.ListBox1_SelectedIndexChanged);
                if (_ListBox1 != null)
                {
                    _ListBox1.SelectedIndexChanged -= eventHandler;
                }
                this._ListBox1 = value;
                if (_ListBox1 != null)
                {
                    _ListBox1.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual TextBox TextBox14
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox14;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox14 = value;
            }
        }

        internal virtual TextBox TextBox13
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox13;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox13 = value;
            }
        }

        internal virtual TextBox TextBox12
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox12;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox12 = value;
            }
        }

        internal virtual Label Label15
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label15;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label15 = value;
            }
        }

        internal virtual Button Button14
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button14;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button14_Click);
                if (_Button14 != null)
                {
                    _Button14.Click -= eventHandler;
                }
                this._Button14 = value;
                if (_Button14 != null)
                {
                    _Button14.Click += eventHandler;
                }
            }
        }

        internal virtual Label Label14
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label14;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label14 = value;
            }
        }

        internal virtual Button Button13
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button13;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button13_Click);
                if (_Button13 != null)
                {
                    _Button13.Click -= eventHandler;
                }
                this._Button13 = value;
                if (_Button13 != null)
                {
                    _Button13.Click += eventHandler;
                }
            }
        }

        internal virtual Label Label13
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label13;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label13 = value;
            }
        }

        internal virtual Button Button12
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button12;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button12_Click);
                if (_Button12 != null)
                {
                    _Button12.Click -= eventHandler;
                }
                this._Button12 = value;
                if (_Button12 != null)
                {
                    _Button12.Click += eventHandler;
                }
            }
        }

        internal virtual Label Label1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual TabPage TabPage3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TabPage3;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TabPage3 = value;
            }
        }

        internal virtual CheckBox CheckBox16
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox16;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox16_CheckStateChanged);
                if (_CheckBox16 != null)
                {
                    _CheckBox16.CheckStateChanged -= eventHandler;
                }
                this._CheckBox16 = value;
                if (_CheckBox16 != null)
                {
                    _CheckBox16.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual CheckBox CheckBox15
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox15;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox15_CheckStateChanged);
                if (_CheckBox15 != null)
                {
                    _CheckBox15.CheckStateChanged -= eventHandler;
                }
                this._CheckBox15 = value;
                if (_CheckBox15 != null)
                {
                    _CheckBox15.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual Button Button11
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button11;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button11_Click);
                if (_Button11 != null)
                {
                    _Button11.Click -= eventHandler;
                }
                this._Button11 = value;
                if (_Button11 != null)
                {
                    _Button11.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button10
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button10;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button10_Click);
                if (_Button10 != null)
                {
                    _Button10.Click -= eventHandler;
                }
                this._Button10 = value;
                if (_Button10 != null)
                {
                    _Button10.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button9
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button9;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button9_Click);
                if (_Button9 != null)
                {
                    _Button9.Click -= eventHandler;
                }
                this._Button9 = value;
                if (_Button9 != null)
                {
                    _Button9.Click += eventHandler;
                }
            }
        }

        internal virtual TextBox TextBox11
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox11;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox11 = value;
            }
        }

        internal virtual TextBox TextBox10
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox10;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox10 = value;
            }
        }

        internal virtual TextBox TextBox9
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox9;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox9 = value;
            }
        }

        internal virtual TextBox TextBox8
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox8;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox8 = value;
            }
        }

        internal virtual TextBox TextBox5
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox5;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox5 = value;
            }
        }

        internal virtual Button Button8
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button8;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button8_Click);
                if (_Button8 != null)
                {
                    _Button8.Click -= eventHandler;
                }
                this._Button8 = value;
                if (_Button8 != null)
                {
                    _Button8.Click += eventHandler;
                }
            }
        }

        internal virtual Label Label12
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label12;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label12 = value;
            }
        }

        internal virtual Label Label11
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label11;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label11 = value;
            }
        }

        internal virtual Label Label10
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label10;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label10 = value;
            }
        }

        internal virtual Label Label9
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label9;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label9 = value;
            }
        }

        internal virtual CheckBox CheckBox14
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox14;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox14_CheckStateChanged);
                if (_CheckBox14 != null)
                {
                    _CheckBox14.CheckStateChanged -= eventHandler;
                }
                this._CheckBox14 = value;
                if (_CheckBox14 != null)
                {
                    _CheckBox14.CheckStateChanged += eventHandler;
                }
            }
        }

        internal virtual Button Button2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button2_Click);
                if (_Button2 != null)
                {
                    _Button2.Click -= eventHandler;
                }
                this._Button2 = value;
                if (_Button2 != null)
                {
                    _Button2.Click += eventHandler;
                }
            }
        }
    }
}
