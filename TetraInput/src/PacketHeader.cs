/// <summary>
/// Fixed-layout bit header. The constructor reads six unsigned fields of 2, 25, 24, 3, 7 and 4 bits
/// (65 bits) and then one boolean from a BitStream, and Write emits the same fields with the same
/// widths in the same order. The two sequences must be changed together, or a header written by
/// Write no longer reads back into the same field values.
/// </summary>
internal sealed class PacketHeader : IDataReceiver 
{
    public readonly uint KindBits;
    public readonly uint SequenceBits;
    public readonly uint TimeBits;
    public readonly uint FlagBits;
    public readonly uint PriorityBits;
    public readonly uint LengthBits;
    public readonly bool HasExtension;

    public PacketHeader(BitStream stream)
    {
        KindBits = stream.ReadUInt(2);
        SequenceBits = stream.ReadUInt(25);
        TimeBits = stream.ReadUInt(24);
        FlagBits = stream.ReadUInt(3);
        PriorityBits = stream.ReadUInt(7);
        LengthBits = stream.ReadUInt(4);
        HasExtension = stream.ReadBool();

    }

    public void Write(BitStream stream)
    {
        stream.WriteBits(KindBits, 2);
        stream.WriteBits(SequenceBits, 25);
        stream.WriteBits(TimeBits, 24);
        stream.WriteBits(FlagBits, 3);
        stream.WriteBits(PriorityBits, 7);
        stream.WriteBits(LengthBits, 4);
        stream.WriteBits(HasExtension);

    }
}
