using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Tests.Host {
	/// <summary>The user's mouse and keys: left clicks and key strokes made by the X server (its XTest extension) as a user's
	/// mouse and keyboard make them: the program's message loop takes them (pump it, e.g. with Application.DoEvents, or
	/// await the returned task where the steps run inside a dialog's own loop).</summary>
	internal static class User {
		[DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11.so.6")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
		[DllImport("libXtst.so.6")] private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);
		[DllImport("libXtst.so.6")] private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);
		[DllImport("libXtst.so.6")] private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, ulong delay);
		public const int Return = 0xff0d, Escape = 0xff1b, Up = 0xff52, Down = 0xff54;

		/// <summary>Clicks the control at <paramref name="at"/> (its client coordinates; by default its middle), its window
		/// raised first (Xvfb has no window manager: a window of an earlier test may lie above it) and moved onto the screen.</summary>
		public static Task Click(Control control, Point? at = null) {
			Form form = control.FindForm();
			// Mono places each new window a step lower and further right than the last: after many, one reaches past the screen
			if (form != null && !Screen.PrimaryScreen.Bounds.Contains(form.Bounds)) form.Location = Point.Empty;
			form?.BringToFront(); // a drop-down is a window of its own
			Application.DoEvents();
			Point p = control.PointToScreen(at ?? new Point(control.Width / 2, control.Height / 2));
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			XTestFakeMotionEvent(display, -1, p.X + 1, p.Y + 1, 0); // a move onto the place, also where the pointer is there already
			XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
			XTestFakeButtonEvent(display, 1, true, 0);
			XTestFakeButtonEvent(display, 1, false, 0);
			XCloseDisplay(display);
			return Task.Delay(200);
		}

		/// <summary>Presses and releases the key of the X keysym <paramref name="keysym"/> (e.g. <see cref="Return"/>).</summary>
		public static Task Key(int keysym) {
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			uint code = XKeysymToKeycode(display, (IntPtr)keysym);
			XTestFakeKeyEvent(display, code, true, 0);
			XTestFakeKeyEvent(display, code, false, 0);
			XCloseDisplay(display);
			return Task.Delay(200);
		}
	}
}
