/// <summary>
/// Result codes of the wave-in functions (MMRESULT); 0 is success.
/// </summary>
internal enum WaveErrorCode
{
    NoError = 0,
    Error = 1,
    BadDeviceId = 2,
    InvalidHandle = 5,
    InvalidParameter = 11,
    BadFormat = 32,
    StillPlaying = 33,
    Unprepared = 34
}
