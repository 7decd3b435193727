// Stand-in for the host's Windows API wrappers (PELDEBEX.Library.WindowsAPI). user32 is not there
// under mono, so "release capture, then send WM_NCLBUTTONDOWN/HT_CAPTION" is done here as Windows
// does it: the form under the handle follows the mouse until the button is released.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Library.WindowsAPI
{
    public static class WindowsAPI
    {
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_NCLBUTTONDOWN = 0x00A1;
        public const int HT_CAPTION = 2;

        public static bool ReleaseCapture() => true;

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            if (msg != WM_NCLBUTTONDOWN || wParam != HT_CAPTION) return IntPtr.Zero;
            var control = Control.FromHandle(hWnd);
            var form = control as Form ?? control?.FindForm();
            if (form == null) return IntPtr.Zero;

            Point mouseStart = Control.MousePosition, formStart = form.Location;
            var timer = new Timer { Interval = 15 };
            timer.Tick += (s, e) =>
            {
                if ((Control.MouseButtons & MouseButtons.Left) == 0 || form.IsDisposed)
                {
                    timer.Stop();
                    timer.Dispose();
                    return;
                }
                var mouse = Control.MousePosition;
                form.Location = new Point(formStart.X + mouse.X - mouseStart.X, formStart.Y + mouse.Y - mouseStart.Y);
            };
            timer.Start();
            return IntPtr.Zero;
        }
    }
}
