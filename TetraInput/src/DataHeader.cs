/*
 * Parses an addressing header from a bit stream: a 5-bit prefix, then a 3-bit identity type that
 * decides which of the remaining fields get read. Fields that a type does not use keep their
 * default values.
 */
using System;
using BosMon.Exceptions;
using BosMon.Utils;

internal sealed class DataHeader
{
    public readonly byte prefix;
    public readonly byte TypeOfIdentity;
    public readonly uint value1;
    public readonly uint value2;
    public readonly byte count;
    public readonly byte[] payload;

    public DataHeader(BitStream reader)
    {
        prefix = reader.ReadByte(5);
        TypeOfIdentity = reader.ReadByte(3);
        // Types 0, 1 and 2 read one 8-bit value, one 24-bit value, or two 24-bit values. Type 7
        // reads nothing more, and types 4 to 6 throw.
        switch (TypeOfIdentity)
        {
            case 0:
                value1 = reader.ReadByte(8);
                return;
            case 1:
                value1 = reader.ReadUInt(24);
                return;
            case 2:
                value1 = reader.ReadUInt(24);
                value2 = reader.ReadUInt(24);
                return;
            case 3:
                count = reader.ReadByte(8);
                payload = new byte[count];
                for (int nib = 0; nib < count; ++nib)
                {
                    payload[nib] = reader.ReadByte(4);
                }
                // Pads an odd nibble count out to a whole byte. For example, a count of 3 reads 12
                // bits plus this 4-bit nibble, 16 bits in all.
                if ((count & 1) == 1)
                {
                    reader.ReadByte(4);
                }
                return;
            case 7:
                return;
            case 4:
            case 5:
            case 6:
            default:
                throw new BosMonFormatException(String.Format("Неверный тип абонентского идентификатора {0}", TypeOfIdentity));
        }
    }
}
