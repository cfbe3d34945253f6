/// <summary>
/// wFormatTag of the Windows WAVEFORMATEX record.
/// </summary>
internal enum WaveFormatEncoding : ushort
{
    Pcm = 1,
    IeeeFloat = 3,
    ALaw = 6,
    MuLaw = 7,
    Extensible = 0xFFFE
}
