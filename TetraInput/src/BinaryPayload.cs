using BosMon.Exceptions;

internal sealed class BinaryPayload : IByteMessageHandler
{
    public readonly byte[] data;
    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryPayload"/> class.
    /// </summary>
    public BinaryPayload(byte[] data)
    {
        // A null array is rejected at construction, so data is never null afterwards.
        this.data = data ?? throw new BosMonArgumentNullException($"Invalid construction of {nameof(BinaryPayload)}");
    }
    public byte GetByte()
    {
        // The length is cast to a byte, so arrays longer than 255 wrap around, e.g. 256 gives 0.
        return (byte)data.Length;
    }
    public void Write(BitStream type1bits)
    {
        type1bits.WriteBits(data);
    }
}
