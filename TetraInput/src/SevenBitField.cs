/// <summary>
/// Wraps one 7-bit value, read from and written to a BitStream at that width.
/// </summary>
internal sealed class SevenBitField : IDataReceiver
{
    public readonly byte value;

    public SevenBitField(BitStream stream)
    {
        value = stream.ReadByte(7);
    }

    public void Write(BitStream stream)
    {
        stream.WriteBits(value, 7);
    }
}
