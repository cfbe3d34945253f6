/// <summary>
/// Reads four bits and discards them, then reads a Prefix byte and a Suffix byte. Write emits two
/// 4-bit fields, 2 and then 0, before both bytes.
/// </summary>
internal sealed class PrefixedFrame : IDataReceiver
{
    public readonly byte Prefix;
    public readonly byte Suffix;
    public PrefixedFrame(BitStream stream)
    {
        stream.ReadByte(4);
        Prefix = stream.ReadByte(8);
        Suffix = stream.ReadByte(8);
    }
    public void Write(BitStream stream)
    {
        stream.WriteBits(2, 4);
        stream.WriteBits(0, 4);
        stream.WriteBits(Prefix, 8);
        stream.WriteBits(Suffix, 8);
    }
}
