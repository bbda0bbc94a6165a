using System;
using System.Drawing;
using javax.microedition.lcdui;

namespace javax.microedition.lcdui.game
{
	/// <summary>
	/// Game-key bitmask constants, where each action owns one bit. getKeyStates always returns 0
	/// here, so callers see no keys held.
	/// </summary>
	public abstract class GameCanvas : Canvas
	{
		public const int DOWN_PRESSED = 2;
		public const int FIRE_PRESSED = 4;
		public const int GAME_A_PRESSED = 8;
		public const int GAME_B_PRESSED = 16;
		public const int GAME_C_PRESSED = 32;
		public const int GAME_D_PRESSED = 64;
		public const int LEFT_PRESSED = 128;
		public const int RIGHT_PRESSED = 256;
		public const int UP_PRESSED = 512;

		protected System.Drawing.Bitmap _backBuffer;
		protected Graphics _javaGraphics;

		protected GameCanvas(Boolean suppressKeyEvents){
		}

		protected GameCanvas()
		{
		}

		// Flushes the specified buffered graphics to the display.
		public void flushGraphics()
		{
			// we don't buffer graphics
			// but we need to let stuff to be repainted
			serviceRepaints();
		}

		// Flushes the specified buffered graphics to the display.
		public void flushGraphics(int x, int y, int width, int height)
		{
			// we don't buffer graphics
			serviceRepaints();
		}

		// Gets the state of all the game keys. 
		public int getKeyStates()
		{
			return 0;
		}
	}
}
