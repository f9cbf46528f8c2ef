using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinFormHelper.OpenNETCF.GestureCF
{
    public enum MouseGestureTypes
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public class MouseGestureEventArgs : EventArgs
    {
        private MouseGestureTypes gestureType;

        public MouseGestureEventArgs(MouseGestureTypes gestureType)
        {
            this.gestureType = gestureType;
        }

        public MouseGestureTypes GestureType
        {
            get { return gestureType; }
        }
    }

    public delegate void MouseGestureEventHandler(object sender, MouseGestureEventArgs args);

    /// <summary>
    /// Watches the stylus on every window of the message loop: a press and release make one
    /// gesture, named by the direction of the stroke (None for a tap of under 20 pixels).
    /// </summary>
    public class MouseGestureFilter : IMessageFilter
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int MinDistance = 20;
        private Point downPoint;

        public event MouseGestureEventHandler MouseGesture;

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN)
            {
                downPoint = Control.MousePosition;
            }
            else if (m.Msg == WM_LBUTTONUP && MouseGesture != null)
            {
                Point up = Control.MousePosition;
                int dx = up.X - downPoint.X, dy = up.Y - downPoint.Y;
                MouseGestureTypes type = MouseGestureTypes.None;
                if (Math.Max(Math.Abs(dx), Math.Abs(dy)) >= MinDistance)
                {
                    if (Math.Abs(dx) >= Math.Abs(dy))
                        type = dx > 0 ? MouseGestureTypes.Right : MouseGestureTypes.Left;
                    else
                        type = dy > 0 ? MouseGestureTypes.Down : MouseGestureTypes.Up;
                }
                MouseGesture(this, new MouseGestureEventArgs(type));
            }
            return false;
        }
    }

    /// <summary>
    /// Runs the program's windows with the gesture filters in their message loop.
    /// </summary>
    public static class GestureCFContext
    {
        public static void StartMouseFun(MouseGestureFilter filter)
        {
            Application.AddMessageFilter(filter);
        }

        public static void StopMouseFun(MouseGestureFilter filter)
        {
            Application.RemoveMessageFilter(filter);
        }

        public static void Run(Form mainForm)
        {
            Application.Run(mainForm);
        }

        public static void ShowDialog(Form form, bool disposeForm)
        {
            form.ShowDialog();
            if (disposeForm)
                form.Dispose();
        }
    }
}
