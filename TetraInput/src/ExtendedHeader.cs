/// <summary>
/// Adds a 3-bit kind after the PairedFlagsRecord fields, read and written in the same order.
/// </summary>
internal sealed class ExtendedHeader : PairedFlagsRecord
{
    public readonly uint kind;

    public ExtendedHeader(BitStream stream) : base(stream)
    {
        kind = stream.ReadUInt(3);
    }

    public override void Write(BitStream stream)
    {
        base.Write(stream);
        stream.WriteBits(kind, 3);
    }
}
