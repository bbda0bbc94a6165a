using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace OtO.Classes.Base
{
	/// <summary>
	/// One task row of a DynList: a box ticked when the task is complete, the subject, and the
	/// due date at the right (none for 4501-01-01, the no-date value). A tap on the row toggles
	/// the task's completion and writes it back to Pocket Outlook.
	/// </summary>
	public class DynListItem
	{
		private Image imgBackground;

		public Control parent;
		public string name;
		public DateTime DueDate;
		public bool Complete;
		public ItemId ItemId;

		public DynListItem(Image imgBackground, Control parent)
		{
			this.imgBackground = imgBackground;
			this.parent = parent;
		}

		public int Height
		{
			get { return this.imgBackground.Height; }
		}

		public void Draw(Graphics g, Rectangle clip, int x, int y)
		{
			int h = this.imgBackground.Height;
			Color c = Color.FromArgb(198, 198, 198);

			g.DrawImage(this.imgBackground, x, y);

			using (Pen p = new Pen(c))
			{
				g.DrawRectangle(p, x + 6, y + (h - 12) / 2, 12, 12);
				if (this.Complete)
				{
					g.DrawLine(p, x + 8, y + h / 2, x + 11, y + h / 2 + 3);
					g.DrawLine(p, x + 11, y + h / 2 + 3, x + 16, y + h / 2 - 4);
				}
			}

			int w = this.imgBackground.Width;
			StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
			sf.LineAlignment = StringAlignment.Center;
			sf.Trimming = StringTrimming.EllipsisCharacter;
			using (SolidBrush b = new SolidBrush(c))
			{
				if (this.name != null)
					g.DrawString(this.name, MainForm.FontRegular, b, new RectangleF(x + 24, y, w - 24 - 70, h), sf);
				if (!(this.DueDate.Year == 4501 && this.DueDate.Month == 1 && this.DueDate.Day == 1))
				{
					sf.Alignment = StringAlignment.Far;
					g.DrawString(this.DueDate.ToShortDateString(), MainForm.FontRegular, b, new RectangleF(x + w - 75, y, 70, h), sf);
				}
			}
		}

		/// <summary>
		/// Toggles the stored task's completion and repaints the list.
		/// </summary>
		public void OnMouseUp(MouseEventArgs e)
		{
			Task t = new Task(this.ItemId);
			t.Complete = !t.Complete;
			t.Update();
			this.Complete = t.Complete;
			this.parent.Invalidate();
		}
	}
}
