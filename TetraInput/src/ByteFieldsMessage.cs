/// <summary>
/// Trailer element of a <see cref="PrimaryFrame"/> (kind 2): two 8-bit fields.
/// </summary>
internal sealed class ByteFieldsMessage : IDataReceiver
{
    public readonly byte First;

    public readonly byte Second;

    public ByteFieldsMessage(BitStream stream)
    {
        First = stream.ReadByte(8);
        Second = stream.ReadByte(8);
    }

    public void Write(BitStream stream)
    {
        stream.WriteBits(First, 8);
        stream.WriteBits(Second, 8);
    }
}
