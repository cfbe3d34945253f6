/*
 * Holds three byte-sized radio metrics: signal level, error rate and slots. They are either given
 * directly or read from a bit stream after an 8-bit header that must equal 3.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using TetraInput.Models;

internal sealed class TripleCodeRecord : IByteMessageHandler, IRadioMetrics
{
    public readonly byte First;
    public readonly byte Second;
    public readonly byte Third;
    private readonly byte componentOption;

    public TripleCodeRecord(byte first, byte second, byte third)
    {
        componentOption = 3;
        First = first;
        Second = second;
        Third = third;
    }

    public TripleCodeRecord(BitStream reader)
    {
        componentOption = reader.ReadByte(8);
        // Any header other than 3 throws before the three bytes are read.
        if (GetByte() != 3)
        {
            throw new BosMonFormatException("Некорректный заголовок");
        }
        First = reader.ReadByte(8);
        Second = reader.ReadByte(8);
        Third = reader.ReadByte(8);
    }

    public byte GetByte() => componentOption;

    public bool IsRegistered() => false;

    public int GetSignalLevel() => First;

    public int GetErrorRate() => Second;

    public int GetSlots() => Third;

    public void Write(BitStream writer)
    {
        // Emits 24 bits: First, Second and Third, 8 bits each, in that order.
        writer.WriteBits(First, 8);
        writer.WriteBits(Second, 8);
        writer.WriteBits(Third, 8);
    }
}
