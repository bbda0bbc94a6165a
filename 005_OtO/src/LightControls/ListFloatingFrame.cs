/*
 * Builds a column of text buttons from button entries, placed at a given x from the top of the
 * screen, all at the frame's width. The frame first takes the background image's size, then its
 * height is replaced by the bottom of the last stacked button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OtO.LightControls
{
	/// <summary>
	/// Summary description for ListFrame.
	/// </summary>
	public class ListFloatingFrame : Container
	{		
		private void initList(BtnEntry[] btns)
		{
			TextButton btn;
			// Buttons stack from the frame's own top, each placed directly below the previous one.
			int b_Y=this.Y;
			foreach (BtnEntry btnent in btns)
			{	
				btn = new TextButton();
				btn.imgBtnBackground = MainForm.imgButton;
				btn.imgBtnPressed = MainForm.imgButtonP;
				btn.X = this.X;
				btn.Y = b_Y;
				btn.Text = btnent.Text;
				btn.ShortClick += btnent.ShortClickEventHandler;
				btn.HStringAlignment = btnent.HStringAlignment;
				btn.Width = this.Width;
				btn.Font=MainForm.FontRegular;
				btn.FontColor=Color.FromArgb(198, 198, 198);
				// An empty entry name leaves the button's own default name in place.
				if(btnent.Name!="")
					btn.Name=btnent.Name;

				b_Y+=btn.Height;
				add(btn);
			}
			this.Height=b_Y;
		}
		
		public ListFloatingFrame(Image imgBackground, Control parent, BtnEntry[] btns, int x)
			:base(imgBackground)
		{
			this.imgBackground = imgBackground;
			this.Width = imgBackground.Width;
			this.Height = imgBackground.Height;
			this.X = x;
			this.Y = 0;
			this.Parent = parent;
			// initList reads X, Y and Width, so these must be set before it runs.
			initList(btns);
		}
		
		
	}
}
