using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Tests.Host {
	/// <summary>A left click made by the X server (its XTest extension) as a user's mouse makes it: the program's message
	/// loop takes it (pump it, e.g. with Application.DoEvents).</summary>
	internal static class Mouse {
		[DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
		[DllImport("libXtst.so.6")] private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);
		[DllImport("libXtst.so.6")] private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);

		/// <summary>Clicks the control at <paramref name="at"/> (its client coordinates; by default its middle), its window
		/// raised first (Xvfb has no window manager: a window of an earlier test may lie above it).</summary>
		public static void Click(Control control, Point? at = null) {
			control.FindForm().BringToFront();
			Application.DoEvents();
			Point p = control.PointToScreen(at ?? new Point(control.Width / 2, control.Height / 2));
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			XTestFakeMotionEvent(display, -1, p.X + 1, p.Y + 1, 0); // a move onto the place, also where the pointer is there already
			XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
			XTestFakeButtonEvent(display, 1, true, 0);
			XTestFakeButtonEvent(display, 1, false, 0);
			XCloseDisplay(display);
		}
	}
}
