// Stands in for Microsoft.WindowsCE.Forms.Message (.NET Compact Framework): a window message
// as MessageWindow posts and receives it.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        private IntPtr _hWnd;
        private int _msg;
        private IntPtr _wParam;
        private IntPtr _lParam;

        public IntPtr HWnd { get { return _hWnd; } }
        public int Msg { get { return _msg; } }
        public IntPtr WParam { get { return _wParam; } }
        public IntPtr LParam { get { return _lParam; } }

        public static Message Create(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message m = new Message();
            m._hWnd = hWnd;
            m._msg = msg;
            m._wParam = wParam;
            m._lParam = lParam;
            return m;
        }
    }
}
