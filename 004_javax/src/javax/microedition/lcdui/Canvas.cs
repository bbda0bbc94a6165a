/*
 * Turns Windows key events into MIDP key callbacks and drives painting of the current displayable.
 * repaint calls either queue a rectangle or request a full repaint, then invalidate the display
 * window. OnWmPaint snapshots that request under a lock, runs paint into a back-buffer DC and
 * BitBlts the result onto the window DC. serviceRepaints paints directly on the form thread, or
 * forces a synchronous WM_PAINT from other threads. Key handling tracks a single held key, so a
 * repeated KeyDown becomes keyRepeated, and pressing a different key first releases the old one.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using javax.microedition.lcdui;

namespace javax.microedition.lcdui
{
	public partial class Canvas:DisplayableImpl
	{
		public const bool m_bCallUpdateWindow = true; // call update window in InvalidateRect

		/// <summary>
		/// repaint() sets this and OnWmPaint clears it before a full paint; while it is set,
		/// repaint(x, y, width, height) drops its rectangle because the full paint covers it.
		/// </summary>
		public bool m_bInvalidateAll = true; // real invalidate all: true only after some events (showNotify, hideNotify, fullscreen mode ...), otherwise we will make only Invalidate for repaint() call.
		
		/// <summary>
		/// Pending partial-repaint rectangles. The Synchronized wrapper covers single calls only,
		/// so repaint and OnWmPaint lock SyncRoot around their check-then-change steps.
		/// </summary>
		ArrayList m_RepaintRects = ArrayList.Synchronized(new ArrayList());
		private static object syncRepaint = new object();

		/// <summary>
		/// OnWmPaint clears this first; while it is set, the repaint calls skip InvalidateRect.
		/// </summary>
		public bool b_RedrawPending = false; // InvalidateRect are done, but no WmPaint event for this window yet.

		int _bIsRepainting = 0;
		int _bIsUpdating = 0;

		bool _bFirstResize = true;

		// repaint buffer for serviceRepaints
		IntPtr _hdcBackBuffer = IntPtr.Zero;
		/// <summary>
		/// OnResize deletes this DC and bitmap pair when the size differs from _sizeBackBuffer, and
		/// leaves both handles at zero.
		/// </summary>
		IntPtr _bmpBackBuffer = IntPtr.Zero;

		Size _sizeBackBuffer = new Size();		

		// Keys
		public const int DOWN = 1;
		public const int FIRE = 2;
		public const int GAME_A = 3;
		public const int GAME_B = 4;
		public const int GAME_C = 5;
		public const int GAME_D = 6;
		public const int KEY_NUM0 = 48;
		public const int KEY_NUM1 = 49;
		public const int KEY_NUM2 = 50;
		public const int KEY_NUM3 = 51;
		public const int KEY_NUM4 = 52;
		public const int KEY_NUM5 = 53;
		public const int KEY_NUM6 = 54;
		public const int KEY_NUM7 = 55;
		public const int KEY_NUM8 = 56;
		public const int KEY_NUM9 = 57;
		public const int KEY_POUND = 35;
		public const int KEY_STAR = 42;
		public const int LEFT = 19;
		public const int RIGHT = 20;
		public const int UP = 21;
		public const int Softkey_1 = -6;
		public const int Softkey_2 = -7;
		public const int Delkey = -6;
		public const int Callkey = -8000;

		bool bDummyClient = false;

		protected EventHandler invalidateHandler;
		protected EventHandler updateHandler;
		protected EventHandler invalidateUpdateHandler;

		protected static Hashtable m_keyMapAll = new Hashtable();
		protected static Hashtable m_keyMapSpellOff = new Hashtable();

		/// <summary>
		/// Each row holds a Windows key code, a MIDP key code and a flag. Flag 0 puts the row in
		/// m_keyMapAll; flag 1 puts it in m_keyMapSpellOff, which MapKey consults only when spell
		/// mode is off. For example, F9 gives KEY_POUND (35) only then.
		/// </summary>
		static protected int[][] _winKeys = new int[][]
					{
						new int[]{(int)Keys.Up			, UP, 0},
						new int[]{(int)Keys.Down		, DOWN, 0},
						new int[]{(int)Keys.Left		, LEFT, 0},
						new int[]{(int)Keys.Right		, RIGHT, 0},
						new int[]{(int)Keys.Return		, FIRE, 0},
						new int[]{(int)Keys.F1			, Softkey_1, 0},
						new int[]{(int)Keys.F2			, Softkey_2, 0},
						new int[]{(int)Keys.F3			, Callkey, 0},
						new int[]{(int)Keys.Escape		, Softkey_1, 0},
						new int[]{(int)Keys.F9			, KEY_POUND, 1},
						new int[]{(int)Keys.F8			, KEY_STAR, 1}
					};

		/// <summary>
		/// Fills both key maps once, before any Canvas instance or static member is used.
		/// </summary>
		static Canvas()
		{
			FillKeyMap();
		}

		/// <summary>
		/// Unlike repaint(), this takes no lock and leaves queued rectangles in place; the full
		/// paint that follows ignores them anyway.
		/// </summary>
		public void InvalidateAll()
		{
			m_bInvalidateAll = true;
			Display javaDisplay = Display.getDisplay(null);
			// A zero handle means there is no window to invalidate yet; the null rectangle
			// invalidates the whole client area.
			if ( !b_RedrawPending && javaDisplay._hwnd != IntPtr.Zero )
				Win32Interop.InvalidateRect(javaDisplay._hwnd, IntPtr.Zero, 0 /*TRUE*/);
		}

		override public void Show()
		{
			InvalidateAll();
			base.Show();
		}

		override public string getTitle()
		{
			return string.Empty;
		}

		protected static void FillKeyMap()
		{
			for ( int i=0; i<_winKeys.Length; i++ )
			{
				if ( _winKeys[i][2] == 0 )
					m_keyMapAll[_winKeys[i][0]] = _winKeys[i][1];
				else
					m_keyMapSpellOff[_winKeys[i][0]] = _winKeys[i][1];
			}
		}
		
		public virtual void paint(Graphics g){}
				
		#region Repaint

		public virtual void repaint()
		{
			Display javaDisplay = Display.getDisplay(null);
			lock(m_RepaintRects.SyncRoot)
			{
				// Queued rectangles are discarded because the full paint covers them.
				m_RepaintRects.Clear(); // we will repaint all now.
				m_bInvalidateAll = true;
				if ( !b_RedrawPending && javaDisplay._hwnd != IntPtr.Zero )
					Win32Interop.InvalidateRect(javaDisplay._hwnd, IntPtr.Zero, 0 /*TRUE*/);
			}
		}

		public virtual void repaint(int x, int y, int width, int height)
		{
			Display javaDisplay = Display.getDisplay(null);
			// Only the displayable currently on screen queues partial repaints.
			if ( javaDisplay.getCurrent() != this )
				return;

			lock(m_RepaintRects.SyncRoot)
			{
				if ( m_bInvalidateAll )
					return;
				
				m_RepaintRects.Add(new Rectangle(x, y, width, height));
				if ( !b_RedrawPending && javaDisplay._hwnd != IntPtr.Zero )
					Win32Interop.InvalidateRect(javaDisplay._hwnd, IntPtr.Zero, 0 /*TRUE*/);
			}
		}
		#endregion

		public virtual void serviceRepaints()
		{
			Display javaDisplay = Display.getDisplay(null);
			if ( javaDisplay.getCurrent() != this )
				return;

			Interlocked.Exchange(ref _bIsUpdating, 1);

			// On the form thread the window is painted at once through its own DC. From other
			// threads, InvalidateRect plus UpdateWindow sends WM_PAINT straight to the window, so
			// painting happens before this returns rather than whenever the queue gets to it.
			if ( Display.FormThread == Thread.CurrentThread )
			{
				IntPtr hdc = Win32Interop.GetDC(javaDisplay._hwnd);
				OnWmPaint(hdc);
				Win32Interop.ReleaseDC(javaDisplay._hwnd,hdc);
			}
			else 
			{		
				if ( javaDisplay._hwnd != System.IntPtr.Zero && javaDisplay.CheckNeedPaint() )
				{
					Win32Interop.InvalidateRect(javaDisplay._hwnd, IntPtr.Zero, 0 /*TRUE*/);
					Win32Interop.UpdateWindow(javaDisplay._hwnd);
				}
			}
			
			Interlocked.Exchange(ref _bIsUpdating, 0);
		}

		public virtual void keyPressed(int keyCode){}

		public virtual void keyReleased(int keyCode){}

		public virtual void keyRepeated(int keyCode){}

		/// <summary>
		/// The first resize also counts as becoming visible and calls showNotify. Every resize
		/// forces a full repaint and calls sizeChanged last.
		/// </summary>
		public void OnResize(int w, int h)
		{
			if ( _bFirstResize )
			{
				showNotify();
				_bFirstResize = false;
			}
			InvalidateAll();
			if ( _hdcBackBuffer != IntPtr.Zero )
			{
				// A back buffer of the same size is kept; only a size change discards it.
				if ( _sizeBackBuffer.Width != w || _sizeBackBuffer.Height != h )
				{
					// The DC goes first: a bitmap still selected into a DC is not deleted.
					Win32Interop.DeleteDC(_hdcBackBuffer);
					Win32Interop.DeleteObject(_bmpBackBuffer);
					// Zeroed so no deleted handle stays stored and the check above skips them next
					// time.
					_hdcBackBuffer = IntPtr.Zero;
					_bmpBackBuffer = IntPtr.Zero;
				}
			}
			sizeChanged(w, h);
		}

		public virtual void sizeChanged(int w, int h){}

		public virtual int getWidth()
		{
			return Width;
		}

		public virtual int Width
		{
			get
			{
				return Metrics.DisplayWidth;
			}
		}

		public virtual int getHeight()
		{
			return Height;
		}

		public virtual int Height
		{
			get
			{
				// On a Pocket PC outside fullscreen, 26 pixels are taken off the height, giving
				// 320 - 26 = 294.
				if ( PlatformDetection.IsPocketPC() && !Display.getDisplay(null).Fullscreen)
					return Metrics.DisplayHeight - 26;
				else
					return Metrics.DisplayHeight;
			}
		}

		public void setFullScreenMode(bool mode)
		{
			FullScreenMode = mode;
		}

		public bool FullScreenMode
		{
			set
			{
			}
		}

		/// <summary>
		/// Paints whatever repaint requested and copies it to hdc. lock(this) serializes painting
		/// across threads. Because a C# lock is re-entrant on the same thread, bInsidePaint is what
		/// stops a nested call from inside paint.
		/// </summary>
		public void OnWmPaint(IntPtr hdc)
		{
			b_RedrawPending = false;
			lock(this)
			{
				ArrayList arrRepaintRects;
				lock(m_RepaintRects.SyncRoot)
				{
					// With nothing requested, it returns without painting and resets the guard.
					if ( 
						!m_bInvalidateAll &&
						m_RepaintRects.Count == 0)
					{
						bInsidePaint = false;
						return;
					}

					if ( bInsidePaint )
						return;

					bInsidePaint = true;
					// The copy is taken and the queue cleared under the lock, so repaint calls
					// made while paint runs queue up for the next pass.
					arrRepaintRects = (ArrayList)m_RepaintRects.Clone(); // arr copy, shallow copy of all elements is enough.
					m_RepaintRects.Clear();
				}
				
				IntPtr hdcBackBuffer = GetBackBufferHdc(hdc);
				
				Graphics g = new Graphics(hdcBackBuffer);

				// Partial mode resets the translation and clip for each rectangle, paints, then
				// blits just that area. For example, rectangle (10, 20, 30, 40) copies a 30x40
				// block at (10, 20).
				if ( !m_bInvalidateAll )
				{
					for ( int i=0; i<arrRepaintRects.Count; i++ )
					{
						g.ResetTranslate();
						Rectangle rect = (Rectangle)arrRepaintRects[i];
						g.setClip(rect.Left, rect.Top, rect.Width, rect.Height);
						paint(g);
						if ( bDummyClient )
						{
							g.setColor(255, 0, 0);
							g.drawString("DUMMY CLIENT", 10, 50, 0);
						}
						Win32Interop.BitBlt(hdc, rect.Left, rect.Top, rect.Width, rect.Height, hdcBackBuffer, rect.Left, rect.Top, Win32Interop.RopType.SRCCOPY);
					}
				}
				else
				{
					// The flag is cleared before paint runs, so a repaint() called from inside
					// paint sets it again and survives for the next pass.
					m_bInvalidateAll = false;
					g.ResetClip();
					paint(g);
					if ( bDummyClient )
					{
						g.setColor(255, 0, 0);
						g.drawString("DUMMY CLIENT", 10, 50, 0);
					}
					// The full blit covers Width by Height, for example 240x294 on a Pocket PC
					// outside fullscreen.
					Win32Interop.BitBlt(hdc, 0, 0, Width, Height, hdcBackBuffer, 0, 0, Win32Interop.RopType.SRCCOPY);
				}				
				arrRepaintRects.Clear();
				g.Dispose();
				bInsidePaint = false;
			}
		}

		#region Keys

		/// <summary>
		/// Resets the pressed-key tracking state.
		/// </summary>
		public void ResetKeyStates()
		{
			// -1 matches no key, and _wasKeyUp = true makes the next KeyDown a fresh keyPressed.
			_wasKeyUp = true;
			_downKeyCode = -1;
		}

		/// <summary>
		/// Call KeyUp for KeyDown (it was only KeyDown but no Up)
		/// </summary>
		public void SendPendingKeyUp()
		{
			// Used when KeyUp will not arrive: the held key gets its keyReleased through the same
			// mapping as KeyDown.
			if (!_wasKeyUp)
			{
				int keyCode = MapKey(_downKeyCode);
				if (keyCode != -1)
				{
					keyReleased(keyCode);
				}
				_wasKeyUp = true;
			}
		}

		/// <summary>
		/// Suppress KeyRepeated for some time. (after FullScreen mode changes, for example)
		/// </summary>
		/// 
		bool _bSuppressKeyRepeate = false;
		/// <summary>
		/// The flag is lifted by the next OnKeyUp, whether or not that key maps.
		/// </summary>
		public void SuppressKeyRepeate()
		{
			_bSuppressKeyRepeate = true;
		}

		bool _wasKeyDown = false;
		bool _wasKeyUp = true;
		int _downKeyCode = -1;

		bool bInsidePaint = false;
		#endregion

		/// <summary>
		/// Character input becomes an immediate press-and-release pair, but only while no mapped
		/// key is held. Esc (27) is sent as Softkey_1 (-6) and marked handled.
		/// </summary>
		public virtual void OnKeyPress(KeyPressEventArgs ke)
		{
			// for "C" key emulation
			int nKey = ke.KeyChar;
			if ( _wasKeyUp )
			{
				if ( nKey == 27 ) // Esc
				{
					nKey = Softkey_1;
					ke.Handled = true;
				}
				keyPressed(nKey);
				keyReleased(nKey);
			}
		}

		#region KeyDown Up
		/// <summary>
		/// m_keyMapAll is checked first, and the spell-off map only when spell mode is off; -1
		/// means the key is not mapped. For example, F8 gives KEY_STAR (42) with spell mode off and
		/// -1 with it on.
		/// </summary>
		static int MapKey(int keyCode)
		{
			object keyObj = m_keyMapAll[keyCode];
			if ( keyObj == null )
			{
				if ( !WMUtils.IsSpellModeOn()) 
					keyObj = m_keyMapSpellOff[keyCode];
			}
			if ( keyObj != null )
				return (int)keyObj;
			return -1;
		}
		public virtual void OnKeyDown(KeyEventArgs e)
		{
			// On a smartphone with a scroll wheel, Enter down is ignored; its KeyUp becomes
			// OnScrollWheelClick instead.
			if ( PlatformDetection.IsSmartphone() && 
				PlatformDetection.HasScrollWheel() && 
				e.KeyCode == Keys.Enter )
				return;

			int nKey = (int)e.KeyCode;

			int keyCode = MapKey(nKey);
			if (keyCode == -1) 
				return;

			// Example: Up held, then Down pressed without Up's KeyUp: keyReleased(UP = 21) fires,
			// then keyPressed(DOWN = 1).
			int previousKeyCode = _downKeyCode;
			_downKeyCode = nKey;
			_wasKeyDown = true;

			// different key was down before, so release
			// the previously down key first
			if (!_wasKeyUp && previousKeyCode != nKey) 
			{
				int previousJavaKeyCode = MapKey(previousKeyCode);
				if (previousJavaKeyCode != -1) 
				{
					keyReleased(previousJavaKeyCode);
				}
				_wasKeyUp = true;
			}

			// A KeyDown for a key that is still held is auto-repeat, and becomes keyRepeated
			// unless suppressed.
			if (_wasKeyUp) 
			{
				_wasKeyUp = false;
				Profiler.Start("keyPressed");
				keyPressed(keyCode);
				Profiler.Stop("keyPressed");
			} 
			else 
			{
				Profiler.Start("keyRepeated");
				if (!_bSuppressKeyRepeate)
					keyRepeated(keyCode);
				Profiler.Stop("keyRepeated");
			}
		}

		public virtual void OnKeyUp(KeyEventArgs e)
		{
			if ( PlatformDetection.IsSmartphone() && 
				PlatformDetection.HasScrollWheel() && 
				e.KeyCode == Keys.Enter )
			{
				OnScrollWheelClick();
				return;
			}

			_bSuppressKeyRepeate = false;
			int nKey = (int)e.KeyCode;
			int keyCode = MapKey(nKey);
			if (keyCode == -1) 
				return;

			// keyReleased fires only when the released key is the held one; a different key's
			// KeyUp still clears the held state.
			if (_wasKeyDown) 
			{
				if (nKey == _downKeyCode) 
				{
					Profiler.Start("keyReleased");
					keyReleased(keyCode);
					Profiler.Stop("keyReleased");
				}
				_wasKeyUp = true;
				_wasKeyDown = false;
			}
		}
		#endregion
		/// <summary>
		/// Returns the code unchanged, so mapped codes such as UP (21) also serve as game actions.
		/// </summary>
		public virtual int getGameAction(int keyCode)
		{
			return keyCode;			
		}

		public virtual void showNotify(){}

		public virtual void hideNotify(){}

		public virtual void pointerDragged(int x, int y){}

		public virtual void pointerPressed(int x, int y){}

		public virtual void pointerReleased(int x, int y){}

		public virtual void OnSipChanged(bool bVizible, int x, int y, int w, int h)
		{
		}

		public void ShowSip(bool bShow)
		{
			if ( bShow )
				Sip.Show();
			else
				Sip.Hide();
		}

		public virtual bool OnScrollWheelClick()
		{
			return false; // not handled 
		}

		public virtual bool OnScrollWheelLongHold()
		{
			return false; // not handled 
		}
	}
}
