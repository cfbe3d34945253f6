/*
 * Decodes a frame from a BitStream in four parts: an optional header chosen by a 2-bit kind, a
 * primary part chosen by a 4-bit kind, an optional trailer chosen by a 3-bit kind, and two flags.
 * Write encodes the frame in the same layout. Each part is a type-specific IDataReceiver that
 * reads its own bits. An unknown primary kind stops decoding there, leaving Trailer null and both
 * flags false.
 */
using System.Linq;

/// <summary>
/// Frame read from a bit stream as header, primary element and trailer.
/// </summary>
internal sealed partial class PrimaryFrame : IDataReceiver
{
    public readonly bool HasFirstFlag;
    public readonly bool HasSecondFlag;
    public readonly IDataReceiver Header;
    public readonly IDataReceiver Primary;
    public readonly IDataReceiver Trailer;
    private static readonly int[] primaryBitLengths;
    private static readonly int[] trailerBitLengths;
    public PrimaryFrame(BitStream stream)
    {
        Header = ReadHeader(stream);
        Primary = ReadPrimary(stream, out bool valid);
        if (!valid) return;
        Trailer = ReadTrailer(stream);
        HasFirstFlag = stream.ReadBool();
        HasSecondFlag = stream.ReadBool();
    }
    /// <summary>
    /// Writes the frame in the layout the constructor reads, each part after its kind (taken from the part's type).
    /// </summary>
    public void Write(BitStream stream)
    {
        stream.WriteBits(Header is ByteValueMessage ? 1u : Header is BitHeader ? 2u : 0u, 2);
        Header?.Write(stream);
        // ExtendedPayload is tested before SixBitField because it derives from it; in the other
        // order it would be written as kind 2. Records read from kinds 3, 4, 6, 8 or 9 are written
        // as kind 1, without their skipped bits.
        uint kind = Primary is ExtendedHeader ? 10u : Primary is ThreeBitSegment ? 7u : Primary is ExtendedPayload ? 5u
            : Primary is SixBitField ? 2u : Primary is PairedFlagsRecord ? 1u : 0u;
        stream.WriteBits(kind, 4);
        Primary?.Write(stream);
        stream.WriteBits(Trailer is SevenBitField ? 1u : Trailer is ByteFieldsMessage ? 2u : 0u, 3);
        Trailer?.Write(stream);
        stream.WriteBits(HasFirstFlag);
        stream.WriteBits(HasSecondFlag);
    }

    private static void SkipBits(BitStream stream, int count)
    {
        while (count > 0)
        {

            // Reads in chunks of at most 32 bits; e.g. 70 bits are read as 32, 32 and 6.
            stream.ReadUInt(System.Math.Min(count, 32)); count -= 32;
        }

    }
    protected IDataReceiver ReadHeader(BitStream stream)
    {
        switch (stream.ReadUInt(2))
        {
            case 1:
                return new ByteValueMessage(stream);
            case 2:
                return new BitHeader(stream);
            case 0:
            default:
                return null;
        }
    }
    protected IDataReceiver ReadPrimary(BitStream stream, out bool valid)
    {
        uint kind = stream.ReadUInt(4);
        valid = true;
        switch (kind)
        {
            case 0: return null;
            case 1: return new PairedFlagsRecord(stream);
            case 2: return new SixBitField(stream);
            case 3:
            case 4:
            case 6:
            case 8:
            case 9:
                PairedFlagsRecord record = new(stream);
                // These kinds keep only the leading PairedFlagsRecord. Their remaining bits are
                // skipped, using the length difference from kind 1 in primaryBitLengths.
                SkipBits(stream, primaryBitLengths[kind] - primaryBitLengths[1]);
                return record;
            case 5: return new ExtendedPayload(stream);
            case 7: return new ThreeBitSegment(stream);
            case 10: return new ExtendedHeader(stream);
        }
        // Kinds 11 to 15 reach here.
        valid = false;
        return null;
    }
    protected IDataReceiver ReadTrailer(BitStream stream)
    {
        uint kind = stream.ReadUInt(3);
        switch (kind)
        {
            case 1: return new SevenBitField(stream);
            case 2: return new ByteFieldsMessage(stream);
            case 0:
                return null;
            default:
                break;
        }
        // Kinds 3 to 7 are skipped by their length in trailerBitLengths and yield no trailer.
        SkipBits(stream, trailerBitLengths[kind]);
        return null;
    }
}
