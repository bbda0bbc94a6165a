// Stands in for Microsoft.WindowsCE.Forms.MessageWindow (.NET Compact Framework): a hidden
// window whose WndProc receives the messages posted to its Hwnd. Here the window is a hidden
// Control created on the constructing (UI) thread; PostMessage queues WndProc on that thread.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow
    {
        private static Hashtable _windows = Hashtable.Synchronized(new Hashtable());
        private Control _control;
        private IntPtr _hwnd;

        public MessageWindow()
        {
            _control = new Control();
            _control.Visible = false;
            _control.CreateControl();
            _hwnd = _control.Handle;
            _windows[_hwnd] = this;
        }

        public IntPtr Hwnd
        {
            get { return _hwnd; }
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        /// <summary>
        /// Queues the message for the window named by m.HWnd, on the thread that created it;
        /// callable from any thread. A message to an unknown or closed window is dropped.
        /// </summary>
        public static void PostMessage(ref Message m)
        {
            MessageWindow w = (MessageWindow)_windows[m.HWnd];
            if (w == null || w._control.IsDisposed)
                return;
            Message copy = m;
            w._control.BeginInvoke((MethodInvoker)delegate { w.WndProc(ref copy); });
        }
    }
}
