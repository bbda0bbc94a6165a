using System;
using System.Reflection;
using javax.microedition.lcdui;
using javax.microedition.midlet;

namespace JavaXNet10.Example
{
	/// <summary>
	/// A short MIDlet: a canvas that draws text, shapes and an image which the arrow keys move;
	/// the right soft key (F2) opens a text screen whose text the canvas then shows; the left soft
	/// key (the Exit menu item, F1 or Escape) ends the MIDlet.
	/// </summary>
	public class ExampleMIDlet : MIDlet, CommandListener
	{
		private Command _exitCommand = new Command("Exit", Command.EXIT, 1);
		private Command _noteCommand = new Command("Note", Command.SCREEN, 1);
		private Command _okCommand = new Command("OK", Command.OK, 1);
		private Command _backCommand = new Command("Back", Command.BACK, 1);
		private ExampleCanvas _canvas;
		private TextBox _noteBox;

		[STAThread]
		public static void Main()
		{
			MIDlet.ResAssemblies.Add(Assembly.GetExecutingAssembly());
			MIDlet.ResFolders.Add("Example.res");
			MIDlet.Start(new ExampleMIDlet());
		}

		public override void startApp()
		{
			_canvas = new ExampleCanvas(Image.createImage("/smiley.png"));
			_canvas.addCommand(_exitCommand);
			_canvas.addCommand(_noteCommand);
			_canvas.setCommandListener(this);
			Display.getDisplay(this).setCurrent(_canvas);
		}

		public override void pauseApp()
		{
		}

		public override void destroyApp(bool unconditional)
		{
		}

		public void commandAction(Command c, Displayable d)
		{
			if (c == _exitCommand)
			{
				destroyApp(true);
				notifyDestroyed();
			}
			else if (c == _noteCommand)
			{
				_noteBox = new TextBox("Note", _canvas.Note, 100, TextField.ANY);
				_noteBox.addCommand(_okCommand);
				_noteBox.addCommand(_backCommand);
				_noteBox.setCommandListener(this);
				Display.getDisplay(this).setCurrent(_noteBox);
			}
			else if (c == _okCommand || c == _backCommand)
			{
				if (c == _okCommand)
					_canvas.Note = _noteBox.getString();
				Display.getDisplay(this).setCurrent(_canvas);
			}
		}
	}
}
