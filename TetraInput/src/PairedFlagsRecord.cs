/// <summary>
/// Reads a 25-bit then a 24-bit unsigned field from a bit stream and writes them back in the same
/// order and widths.
/// </summary>
internal class PairedFlagsRecord : IDataReceiver
{
    public readonly uint firstFlag;
    public readonly uint secondFlag;
    public PairedFlagsRecord(BitStream data)
    {
        firstFlag = data.ReadUInt(25);
        secondFlag = data.ReadUInt(24);
    }
    public virtual void Write(BitStream type1bits)
    {
        type1bits.WriteBits(firstFlag, 25);
        type1bits.WriteBits(secondFlag, 24);
    }
}
