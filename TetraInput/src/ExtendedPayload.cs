/*
 * Extends SixBitField with a 12-bit Extension read after the base fields, and Write emits them in
 * the same order.
 */
using BosMon.Utils;

internal class ExtendedPayload : SixBitField
{
    public readonly uint Extension;
    public ExtendedPayload(BitStream stream) : base(stream)
    {
        Extension = stream.ReadUInt(12);
    }
    public override void Write(BitStream stream)
    {
        base.Write(stream);
        stream.WriteBits(Extension, 12);
    }
}
