using System;

/// <summary>
/// The wave messages and the callback form in which the wave-in driver (or WindowMessageHook) reports them.
/// </summary>
internal static class WaveNative
{
    public enum WaveMessage
    {
        WOM_OPEN = 0x3BB,
        MM_WOM_CLOSE = 0x3BC,
        WOM_DONE = 0x3BD,
        MM_WIM_OPEN = 0x3BE,
        MM_WIM_CLOSE = 0x3BF,
        MM_WIM_DATA = 0x3C0
    }

    public delegate void WaveCallback(IntPtr handle, WaveMessage message, int instance, WaveHeader header, int reserved);
}
