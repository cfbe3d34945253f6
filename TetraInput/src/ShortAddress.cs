/// <summary>
/// Holds a 16-bit address built big-endian from exactly two bytes, e.g. {0x12, 0x34} gives 0x1234,
/// throwing on any other length, and writes it back as high byte then low byte.
/// </summary>
internal sealed class ShortAddress : IMessageSink
{
    public readonly ushort address;

    public ShortAddress(byte[] bytes)
    {
        if (bytes.Length != 2)
        {
            throw new BosMon.Exceptions.BosMonFormatException(StringTable.GetString2(444648104));
        }

        address = (ushort)((bytes[0] << 8) | bytes[1]);
    }

    public ShortAddress(ushort address)
    {
        this.address = address;
    }

    public void Write(BitStream stream)
    {
        stream.WriteBits((byte)(address >> 8), 8);
        stream.WriteBits((byte)address, 8);
    }
}
