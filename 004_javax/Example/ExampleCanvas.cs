using System;
using System.Collections;
using javax.microedition.lcdui;

namespace JavaXNet10.Example
{
	/// <summary>
	/// Draws a title, the note, a few shapes and the image; the arrow keys move the image and the
	/// soft keys fire the canvas's commands (left: the EXIT command, right: the other one).
	/// </summary>
	public class ExampleCanvas : Canvas
	{
		private const int Step = 8;
		private Image _image;
		private int _x = 20;
		private int _y = 80;
		private string _note = "";

		public ExampleCanvas(Image image)
		{
			_image = image;
		}

		public string Note
		{
			get { return _note; }
			set { _note = value == null ? "" : value; repaint(); }
		}

		public override void paint(Graphics g)
		{
			int w = getWidth();
			int h = getHeight();
			g.setColor(0xFFFFFF);
			g.fillRect(0, 0, w, h);

			g.setColor(0x000080);
			g.drawString("JavaXNet10 example", 4, 4, Graphics.TOP | Graphics.LEFT);
			g.setColor(0x404040);
			g.drawString("Note: " + _note, 4, 24, Graphics.TOP | Graphics.LEFT);

			g.setColor(0xC00000);
			g.fillRect(4, 48, 40, 20);
			g.setColor(0x008000);
			g.drawRect(50, 48, 40, 20);
			g.setColor(0x0000C0);
			g.drawLine(96, 48, 136, 68);
			g.setColor(0xE0A000);
			g.fillTriangle(140, 68, 160, 48, 180, 68);

			g.drawImage(_image, _x, _y, Graphics.TOP | Graphics.LEFT);

			g.setColor(0x000000);
			g.drawLine(0, h - 20, w, h - 20);
			g.drawString(LabelOf(Command.EXIT), 4, h - 18, Graphics.TOP | Graphics.LEFT);
			g.drawString(LabelOf(-1), w / 2 + 4, h - 18, Graphics.TOP | Graphics.LEFT);
		}

		public override void keyPressed(int keyCode)
		{
			switch (keyCode)
			{
				case UP: _y -= Step; break;
				case DOWN: _y += Step; break;
				case LEFT: _x -= Step; break;
				case RIGHT: _x += Step; break;
				case Softkey_1: Fire(Command.EXIT); return;
				case Softkey_2: Fire(-1); return;
				default: return;
			}
			repaint();
		}

		// The command of that type (-1: the first one of another type).
		private Command CommandOf(int type)
		{
			foreach (Command c in getCommands())
				if (type == Command.EXIT ? c.getCommandType() == Command.EXIT : c.getCommandType() != Command.EXIT)
					return c;
			return null;
		}

		private string LabelOf(int type)
		{
			Command c = CommandOf(type);
			return c == null ? "" : c.getLabel();
		}

		private void Fire(int type)
		{
			Command c = CommandOf(type);
			if (c != null && _listener != null)
				_listener.commandAction(c, this);
		}
	}
}
