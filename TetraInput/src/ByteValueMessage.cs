/*
 * Holds a 2-bit value read from a BitStream and writes it back with the same width.
 */
using BosMon;

internal sealed class ByteValueMessage : IDataReceiver
{
    public readonly byte Value;

    public ByteValueMessage(BitStream reader)
    {
        Value = reader.ReadByte(2);
    }

    public void Write(BitStream dataWriter)
    {
        dataWriter.WriteBits(Value, 2);
    }
}
