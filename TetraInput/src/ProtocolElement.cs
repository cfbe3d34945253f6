/*
 * Holds a protocol element header of a 4-bit code, 2-bit variant, two flags and an 8-bit length,
 * optionally followed by a DataHeader, and moves it to and from a BitStream.
 */
using System;

internal class ProtocolElement : IDataReceiver
{
    public readonly byte code;
    public readonly byte variant;
    public readonly bool flag;
    public readonly bool hasExtension;
    public readonly byte length;
    public readonly DataHeader extension;

    /// <summary>
    /// The code arrives already read by the caller; the remaining fields are read in the same order
    /// Write emits them.
    /// </summary>
    public ProtocolElement(byte code, BitStream stream)
    {
        this.code = code;
        variant = stream.ReadByte(2);
        flag = stream.ReadBool();
        hasExtension = stream.ReadBool();
        length = stream.ReadByte(8);
        if (hasExtension)
        {
            // The DataHeader follows the length only when the extension flag is set; otherwise
            // extension stays null.
            extension = new DataHeader(stream);
        }
    }

    public ProtocolElement(byte code, byte variant, bool flag, bool hasExtension, byte length)
    {
        // Limits match the field widths: code 0–15 fits 4 bits and variant 0–3 fits 2, while
        // length always fits its 8 bits.
        if (code > 15)
        {
            throw new BosMon.Exceptions.BosMonArgumentException(StringTable.GetString2(444646681));
        }

        if (variant > 3)
        {
            throw new BosMon.Exceptions.BosMonArgumentException(StringTable.GetString2(444646767));
        }

        this.code = code;
        this.variant = variant;
        this.flag = flag;
        this.hasExtension = hasExtension;
        this.length = length;
    }

    public virtual void Write(BitStream stream)
    {
        if (hasExtension)
        {
            // Only the 16-bit form without an extension can be written: 4 + 2 + 1 + 1 + 8 bits.
            throw new NotImplementedException(StringTable.GetString2(444646731));
        }

        stream.WriteBits(code, 4);
        stream.WriteBits(variant, 2);
        stream.WriteBits(flag);
        stream.WriteBits(hasExtension);
        stream.WriteBits(length, 8);
    }
}
