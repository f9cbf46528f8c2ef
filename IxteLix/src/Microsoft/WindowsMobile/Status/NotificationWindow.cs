/*
 * Subclasses the Windows CE MessageWindow as a hidden notification window, with static fields for
 * a shared window list and a message pump thread. Create returns null, the pump, naming and stop
 * methods have empty bodies, and WndProc passes every message to the base class. Dispose frees the
 * base window and suppresses finalization, and the finalizer routes through Dispose.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

namespace Microsoft.WindowsMobile.Status
{
	internal class NotificationWindow : MessageWindow, IDisposable
	{
		public string WindowName
		{
			get
			{
				return this.windowName;
			}
		}
		
		private const string WindowPrefix = "Notifications_";

		// Messages handled
		private const int WM_CHANGEEVENT = 0x8002;
		private const int WM_CREATENOTIFICATIONWINDOW = 0x8003;

		public const int WM_NOTIFICATION = 0x8001;
		private const int WM_QUIT = 0x0012;

		private static NotificationWindow newWindow = null;

		private static bool pumping = false;
		private static Thread pumpThread = null;

		private static ArrayList windows = new ArrayList();

		private string windowName = "";
		
		public event ChangeEventHandler Changed;

		public static NotificationWindow Create(bool useCustomMessagePump)
		{
			return null;
		}
		
		public void Dispose()
		{
			base.Dispose();
			GC.SuppressFinalize(this);
		}

		~NotificationWindow()
		{
			this.Dispose();
		}

		private static void MessagePump()
		{
		}

		public void SetWindowName(string windowName)
		{
		}

		protected static void StopMessagePump()
		{
		}

		protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
		{
			base.WndProc(ref msg);
		}
	}
}
