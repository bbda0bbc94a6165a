/*
 * Builds a full-screen frame whose top 30-pixel row holds a title and, optionally, Cancel and Save
 * buttons. Entries whose names contain "Cancel" or "Save" get their own images and a small bold
 * font and are placed in the left and right corners of that row. Every other entry is stacked as a
 * list button starting at y 30. The title label is added after all the buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OtO.LightControls
{
	/// <summary>
	/// Summary description for ListFrame.
	/// </summary>
	public class ListFullScreenFrame : Container
	{		
		private void initList(BtnEntry[] btns)
		{
			TextButton btn;
			int b_Y=30;
			foreach (BtnEntry btnent in btns)
			{	
				btn = new TextButton();
				btn.Text = btnent.Text;
				btn.ShortClick += btnent.ShortClickEventHandler;
				btn.HStringAlignment = btnent.HStringAlignment;
				btn.Width = this.Width;
				btn.FontColor=Color.FromArgb(198, 198, 198);
				if(btnent.Name!="")
					btn.Name=btnent.Name;
				// A substring match, checked for Cancel before Save, so a name containing both is
				// treated as Cancel.
				if(btnent.Name!=null && btnent.Name.IndexOf("Cancel")!=-1) 
				{
					btn.Font=new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold); 
					btn.imgBtnBackground = MainForm.imgBtnCancel;
					btn.X = 5;
					// Centres the button vertically in the 30-pixel row; a button 20 high gets Y
					// 5.
					btn.Y = (30-btn.Height)/2; 
				}
				else
				if(btnent.Name!=null && btnent.Name.IndexOf("Save")!=-1) 
				{
					btn.Font=new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold); 
					btn.imgBtnBackground = MainForm.imgBtnSave;
					// Right-aligns with a 5-pixel margin: a client width of 240 and a button 50
					// wide give X 185.
					btn.X = Parent.ClientSize.Width-btn.Width-5; 
					btn.Y = (30-btn.Height)/2; 
				}
				else
				{
					btn.X = this.X;
					btn.Font=MainForm.FontRegular;
					btn.imgBtnBackground = MainForm.imgButton;
					btn.imgBtnPressed = MainForm.imgButtonP;
					btn.Y = b_Y;
					// Only list buttons advance b_Y, so the corner buttons take no space in the
					// stack.
					b_Y+=btn.Height;
				}
				add(btn);
			}	
		}

		private void initTitle(string Title)
		{
			Label lbl = new Label();
			lbl.Position = new Rectangle(0, 0, Parent.ClientSize.Width, 30);
			lbl.Font=MainForm.FontBold;
			lbl.FontColor=Color.FromArgb(198, 198, 198);
			lbl.HStringAlignment = StringAlignment.Center;
			lbl.Text = Title;
			
			add(lbl);
		}
		
		public ListFullScreenFrame(Image imgBackground, Control parent, BtnEntry[] btns, string Title)
			:base(imgBackground)
		{
			this.imgBackground = imgBackground;
			this.Width = imgBackground.Width;
			this.Height = imgBackground.Height;
			this.X = 0;
			this.Y = 0;
			// initList and initTitle both read Parent.ClientSize, so Parent must be set before
			// they are called.
			this.Parent = parent;
			initList(btns);
			initTitle(Title);
		}
	}
}
