/*
 * Reads and writes fixed-width bit fields for a version header and a message header, and parses
 * key/value response text. BitHeader and MessageHeader each read their fields from a BitStream in
 * a set order and write them back with the same widths. MessageHeader rejects a stream whose
 * leading 8-bit type is not 4. ValueParser splits a response line into a key and a value.
 */
using System;

using BosMon.Exceptions;

internal sealed class BitHeader : IDataReceiver
{
    // Fields
    public readonly byte Major;

    public readonly byte Minor;

    public readonly byte Revision;

    public readonly byte Build;

    // Constructors
    public BitHeader(BitStream a)
    {
        // The fields take 5+5+6+6 = 22 bits, and Write must use the same widths and order or a
        // round trip misaligns the stream.
        Major = a.ReadByte(5);
        Minor = a.ReadByte(5);
        Revision = a.ReadByte(6);
        Build = a.ReadByte(6);
    }

    // Methods
    public void Write(BitStream a)
    {
        a.WriteBits((uint)Major, 5);
        a.WriteBits((uint)Minor, 5);
        a.WriteBits((uint)Revision, 6);
        a.WriteBits((uint)Build, 6);
    }
}

internal sealed class ToggleOption : OperationBase
{
    // Fields
    public readonly bool Enabled;

    // Constructors
    public ToggleOption(bool a, bool @as = false)
        : base(@as)
    {
        Enabled = a;
    }

    // Methods
    public override string GetName()
    {
        return StringTable.GetString2(444652090);
    }

    public override string GetVersion()
    {
        // The version text is picked by Enabled alone.
        return Enabled ? StringTable.GetString2(444652147) : StringTable.GetString2(444652060);
    }
}

internal sealed class MessageHeader : IByteMessageHandler, IRadioMetrics
{
    // Fields
    public readonly ushort Length;

    public readonly byte Kind;

    public readonly byte Flags;

    private readonly byte messageType;

    // Constructors
    public MessageHeader(ushort length, byte kind, byte flags)
    {
        // A header built in code gets the type 4 that the stream constructor demands.
        messageType = 4;
        Length = length;
        Kind = kind;
        Flags = flags;
    }

    public MessageHeader(BitStream a)
    {
        this.messageType = a.ReadByte(8);
        // The type is read and checked first, so a stream with another type throws before the
        // length, kind and flags are read.
        if (GetByte() != 4)
        {
            throw new BosMonFormatException(StringTable.GetString2(444648313));
        }

        Length = (ushort)a.ReadUInt(16);
        Kind = a.ReadByte(8);
        Flags = a.ReadByte(8);
    }

    // Methods
    public byte GetByte()
    {
        return messageType;
    }

    public bool IsRegistered()
    {
        return true;
    }

    public int GetSignalLevel()
    {
        // The metrics getters return Length, Kind and Flags as ints.
        return Length;
    }

    public int GetErrorRate()
    {
        return Kind;
    }

    public int GetSlots()
    {
        return Flags;
    }

    public void Write(BitStream a)
    {
        // This writes 16+8+8 = 32 bits, and the 8-bit type read by the stream constructor is not
        // written here.
        a.WriteBits((uint)Length, 16);
        a.WriteBits((uint)Kind, 8);
        a.WriteBits((uint)Flags, 8);
    }
}

internal sealed class ValueParser : BaseMessageHandler
{
    // Fields
    private string key;

    private string value;

    // Methods
    public override string GetResponsePrefix()
    {
        return StringTable.GetString2(444649028);
    }

    protected override string GetQueryCommand()
    {
        return StringTable.GetString2(444647618);
    }

    public string GetKey()
    {
        return key;
    }

    private void SetKey(string a)
    {
        key = a;
    }

    public string GetValue()
    {
        return value;
    }

    private void SetValue(string a)
    {
        value = a;
    }

    protected override OperationStatus ParseText(string a)
    {
        string[] parts = AtResponseBase.SplitTrimmed(a);
        // With fewer than two parts, no key or value is set and the parser finishes with true.
        if (parts.Length < 2)
        {
            return FinishWith(true);
        }

        this.SetKey(parts[0]);
        // For one key the value is the second split part. For other keys the text is re-split with
        // a count of 2, and its second part is taken.
        string a1 = AtResponseBase.NormalizeField(GetKey() == StringTable.GetString2(444653254) ? parts[1] : AtResponseBase.SplitTrimmed(a, 2)[1]);
        this.SetValue(a1);
        return FinishWith(false);
    }
}
