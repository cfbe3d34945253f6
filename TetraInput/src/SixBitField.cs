/// <summary>
/// Adds a 6-bit value after the PairedFlagsRecord fields; the base fields come first in both
/// directions, so the bit order matches.
/// </summary>
internal class SixBitField : PairedFlagsRecord
{
    public readonly byte value;

    public SixBitField(BitStream stream) : base(stream)
    {
        value = stream.ReadByte(6);
    }

    public override void Write(BitStream stream)
    {
        base.Write(stream);
        stream.WriteBits(value, 6);
    }
}
