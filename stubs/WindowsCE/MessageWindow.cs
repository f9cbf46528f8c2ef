// Stand-in for the .NET Compact Framework's Microsoft.WindowsCE.Forms (MessageWindow, Message),
// which exists only on Windows CE. A message window here has no native window: it only keeps the
// members its subclasses call.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd;
        public int Msg;
        public IntPtr WParam;
        public IntPtr LParam;
        public IntPtr Result;
    }

    public class MessageWindow : IDisposable
    {
        public IntPtr Hwnd
        {
            get { return IntPtr.Zero; }
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        public void Dispose()
        {
        }
    }
}
