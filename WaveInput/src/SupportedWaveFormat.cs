using System;

/// <summary>
/// dwFormats of the Windows WAVEINCAPS record: the standard formats a device supports.
/// </summary>
[Flags]
internal enum SupportedWaveFormat
{
    Mono22kHz16Bit = 0x40,
    Stereo22kHz16Bit = 0x80
}
