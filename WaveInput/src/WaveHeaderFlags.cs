using System;

/// <summary>
/// dwFlags of the Windows WAVEHDR record.
/// </summary>
[Flags]
internal enum WaveHeaderFlags
{
    Done = 1,
    Prepared = 2,
    BeginLoop = 4,
    EndLoop = 8,
    InQueue = 16
}
