namespace HBSetup
{
    partial class EditButton
    {
        /// <summary>
        /// Vyžaduje se proměnná navrháře.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Uvolněte všechny používané prostředky.
        /// </summary>
        /// <param name="disposing">true, když by se měl spravovaný prostředek odstranit; jinak false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kód vygenerovaný pomocí Návrháře Windows Form

        /// <summary>
        /// Metoda vyžadovaná pro Návrháře - neupravovat
        /// obsah této metody v editoru kódu.
        /// </summary>
        private void InitializeComponent()
        {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.Title = new System.Windows.Forms.Label();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.cycle = new System.Windows.Forms.CheckBox();
			this.notfirst = new System.Windows.Forms.CheckBox();
			this.lbApp = new System.Windows.Forms.ListBox();
			this.bremove = new System.Windows.Forms.Button();
			this.bdown = new System.Windows.Forms.Button();
			this.bup = new System.Windows.Forms.Button();
			this.cbApp = new System.Windows.Forms.ComboBox();
			this.badd = new System.Windows.Forms.Button();
			this.hwName = new System.Windows.Forms.Label();
			this.hwIco = new System.Windows.Forms.PictureBox();
			this.hwNext = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "OK";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "CANCEL";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// Title
			// 
			this.Title.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.Title.Location = new System.Drawing.Point(31, 10);
			this.Title.Name = "Title";
			this.Title.Size = new System.Drawing.Size(168, 20);
			this.Title.Text = "label1";
			this.Title.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// dataGrid1
			// 
			this.dataGrid1.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.dataGrid1.Location = new System.Drawing.Point(0, 0);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(240, 200);
			this.dataGrid1.TabIndex = 0;
			// 
			// cycle
			// 
			this.cycle.Location = new System.Drawing.Point(21, 67);
			this.cycle.Name = "cycle";
			this.cycle.Size = new System.Drawing.Size(83, 20);
			this.cycle.TabIndex = 7;
			this.cycle.Text = "cycle";
			// 
			// notfirst
			// 
			this.notfirst.Location = new System.Drawing.Point(110, 67);
			this.notfirst.Name = "notfirst";
			this.notfirst.Size = new System.Drawing.Size(103, 20);
			this.notfirst.TabIndex = 9;
			this.notfirst.Text = "notify on first";
			// 
			// lbApp
			// 
			this.lbApp.Location = new System.Drawing.Point(15, 93);
			this.lbApp.Name = "lbApp";
			this.lbApp.Size = new System.Drawing.Size(208, 114);
			this.lbApp.TabIndex = 10;
			// 
			// bremove
			// 
			this.bremove.Location = new System.Drawing.Point(15, 213);
			this.bremove.Name = "bremove";
			this.bremove.Size = new System.Drawing.Size(73, 24);
			this.bremove.TabIndex = 11;
			this.bremove.Text = "remove";
			this.bremove.Click += new System.EventHandler(this.bremove_Click);
			// 
			// bdown
			// 
			this.bdown.Location = new System.Drawing.Point(170, 213);
			this.bdown.Name = "bdown";
			this.bdown.Size = new System.Drawing.Size(54, 24);
			this.bdown.TabIndex = 12;
			this.bdown.Text = "down";
			this.bdown.Click += new System.EventHandler(this.bdown_Click);
			// 
			// bup
			// 
			this.bup.Location = new System.Drawing.Point(111, 213);
			this.bup.Name = "bup";
			this.bup.Size = new System.Drawing.Size(54, 24);
			this.bup.TabIndex = 13;
			this.bup.Text = "up";
			this.bup.Click += new System.EventHandler(this.bup_Click);
			// 
			// cbApp
			// 
			this.cbApp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbApp.Location = new System.Drawing.Point(16, 243);
			this.cbApp.Name = "cbApp";
			this.cbApp.Size = new System.Drawing.Size(149, 22);
			this.cbApp.TabIndex = 15;
			// 
			// badd
			// 
			this.badd.Location = new System.Drawing.Point(170, 241);
			this.badd.Name = "badd";
			this.badd.Size = new System.Drawing.Size(54, 24);
			this.badd.TabIndex = 16;
			this.badd.Text = "add";
			this.badd.Click += new System.EventHandler(this.badd_Click);
			// 
			// hwName
			// 
			this.hwName.Location = new System.Drawing.Point(102, 34);
			this.hwName.Name = "hwName";
			this.hwName.Size = new System.Drawing.Size(97, 29);
			this.hwName.Text = "Button 1";
			// 
			// hwIco
			// 
			this.hwIco.Location = new System.Drawing.Point(85, 35);
			this.hwIco.Name = "hwIco";
			this.hwIco.Size = new System.Drawing.Size(16, 16);
			// 
			// hwNext
			// 
			this.hwNext.Location = new System.Drawing.Point(203, 33);
			this.hwNext.Name = "hwNext";
			this.hwNext.Size = new System.Drawing.Size(20, 20);
			this.hwNext.TabIndex = 18;
			this.hwNext.Text = ">";
			this.hwNext.Click += new System.EventHandler(this.hwNext_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(15, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(73, 20);
			this.label1.Text = "Assigned to";
			// 
			// EditButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.hwIco);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.hwNext);
			this.Controls.Add(this.hwName);
			this.Controls.Add(this.badd);
			this.Controls.Add(this.cbApp);
			this.Controls.Add(this.bup);
			this.Controls.Add(this.bdown);
			this.Controls.Add(this.bremove);
			this.Controls.Add(this.lbApp);
			this.Controls.Add(this.notfirst);
			this.Controls.Add(this.cycle);
			this.Controls.Add(this.Title);
			this.Menu = this.mainMenu1;
			this.Name = "EditButton";
			this.Text = "Edit Button";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
