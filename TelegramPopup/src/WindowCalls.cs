using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The popup's window calls (the Win32 ShowWindow and SetWindowPos that the code names), done through the form itself,
/// since this program runs where no user32 exists.
/// </summary>
internal static class WindowCalls
{
    /// <summary>Shows the window (command 4: show without activating it).</summary>
    internal static void ShowWindow(IntPtr handle, int command)
    {
        Control.FromHandle(handle).Visible = command != 0;
    }

    /// <summary>Places the window; insert-after -1 puts it above all others (topmost).</summary>
    internal static void SetWindowPos(IntPtr handle, int insertAfter, int x, int y, int width, int height, uint flags)
    {
        Form form = (Form) Control.FromHandle(handle);
        form.TopMost = insertAfter == -1;
        form.Bounds = new Rectangle(x, y, width, height);
    }
}
