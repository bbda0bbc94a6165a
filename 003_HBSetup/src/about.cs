/*
 * Shows a fixed about screen of labels with the program title, version and contact lines; its
 * single OK menu item closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HBSetup
{
	public class about : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;

		public about()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
	

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "OK";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(25, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(199, 48);
			this.label1.Text = "HBUTTON";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.label1.ParentChanged += new System.EventHandler(this.label1_ParentChanged);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(25, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(199, 18);
			this.label2.Text = "v 2.0";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(24, 203);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(199, 23);
			this.label3.Text = "Jan Novak";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 226);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(199, 23);
			this.label4.Text = "jan@novak.example";
			this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(25, 154);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(198, 18);
			this.label5.Text = "freeware";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label6.Location = new System.Drawing.Point(25, 103);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(197, 30);
			this.label6.Text = "http://hbutton.novak.example";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// about
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "about";
			this.Text = "about";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Empty handler; label1 reacts to nothing when its parent changes.
		/// </summary>
		private void label1_ParentChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Closing is the only action this form offers.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
