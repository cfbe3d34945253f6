/*
 * Extension methods that recolor a WinForms progress bar by sending the Win32 PBM_SETSTATE message
 * to its handle, passing the Color value as wParam.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HttpServer.Gui
{
    public static class ModifyProgressBarColor
    {
        #region Methods

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr p, uint msg, IntPtr wParam, IntPtr lParam);

        public static void SetState(this ProgressBar pBar, Color newColor)
        {
            uint WM_USER = 0x400;
            // WM_USER + 16 gives 0x410, the progress bar set-state message.
            uint PBM_SETSTATE = WM_USER + 16;
            SendMessage(pBar.Handle, PBM_SETSTATE, (IntPtr)(int)newColor, IntPtr.Zero);
        }

        public static void SetState(this ProgressBar pBar, Color newColor, int newValue)
        {
            uint WM_USER = 0x400;
            uint PBM_SETSTATE = WM_USER + 16;

            // A bar sitting at its minimum is first filled to the maximum in state 1 (Green)
            // before the new value is applied.
            if (pBar.Value == pBar.Minimum)
            {
                pBar.Value = pBar.Maximum;
                SendMessage(pBar.Handle, PBM_SETSTATE, (IntPtr)1, IntPtr.Zero);
            }

            // State 1 is set before the value changes, and the requested color only after it.
            SendMessage(pBar.Handle, PBM_SETSTATE, (IntPtr)1, IntPtr.Zero);
            pBar.Value = newValue;
            SendMessage(pBar.Handle, PBM_SETSTATE, (IntPtr)(int)newColor, IntPtr.Zero);
        }

        public enum Color
        {
            None = 0,
            Green = 1,
            Red = 2,
            Yellow = 3
        }

        #endregion
    }
}
