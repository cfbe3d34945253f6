/*
 * Subclasses a window so it receives waveform audio notification messages and forwards them to a
 * callback. Data messages carry the device handle and a pointer to a header that is copied into a
 * managed WaveHeader. Open and close messages pass no header, and all other messages go to the
 * default window procedure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// WndProc hooker for a specific hWnd, windows message
/// </summary>
internal sealed class WindowMessageHook : NativeWindow
{
    private WaveNative.WaveCallback callback;

    /// <summary>
    /// Constructor of the class
    /// </summary>
    /// <param name="callback">wnd procedure</param>
    public WindowMessageHook(WaveNative.WaveCallback callback)
    {
        this.callback = callback;
    }

    /// <summary>
    /// Override the wndproc and inspect messages
    /// </summary>
    protected override void WndProc(ref Message message)
    {
        WaveNative.WaveMessage waveMessage = (WaveNative.WaveMessage)message.Msg;

        switch (waveMessage)
        {
            case WaveNative.WaveMessage.WOM_DONE:
            case WaveNative.WaveMessage.MM_WIM_DATA:
                IntPtr handle = message.WParam;
                WaveHeader header = new WaveHeader();
                // Copies the native header that LParam points to into the new managed object
                // before the callback runs.
                Marshal.PtrToStructure(message.LParam, header);
                // Data messages are consumed here and not passed to base.WndProc.
                this.callback(handle,
                    waveMessage,
                    0,
                    header,
                    0);

                break;

            case WaveNative.WaveMessage.MM_WIM_OPEN:
            case WaveNative.WaveMessage.MM_WIM_CLOSE:
            case WaveNative.WaveMessage.WOM_OPEN:
            case WaveNative.WaveMessage.MM_WOM_CLOSE:
                this.callback(message.WParam,
                   waveMessage,
                   0,
                   null,
                   0);
                break;

            default:
                base.WndProc(ref message);
                break;
        }
    }
}
