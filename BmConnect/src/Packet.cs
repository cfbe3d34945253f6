/*
 * Holds one message made of a one-byte kind, a four-byte id and a payload, and converts it to and
 * from a flat byte array laid out in that order. Parsing copies the payload out of the buffer. The
 * other constructor keeps the caller's array and a count, and trims the array only when the
 * payload is first requested.
 */
#region Using Directives

using BosMon.Exceptions;
using System;

#endregion

internal sealed class Packet
{
    private byte responseType;
    private uint responseId;
    private int dataLength;
    private byte[] data;
    public Packet(byte[] buffer, int count)
    {
        if (buffer == null)
        {
            throw new BosMonArgumentNullException();
        }

        // Six bytes is the minimum: five header bytes plus at least one payload byte, so a count
        // of 9 gives a 4-byte payload.
        if (count < 6 || count > buffer.Length)
        {
            throw new BosMonArgumentException();
        }

        SetKind(buffer[0]);
        // BitConverter uses the machine's byte order here, the same order ToBytes writes back.
        SetId(BitConverter.ToUInt32(buffer, 1));
        dataLength = count - 5 ;

        data = new byte[dataLength];
        Array.Copy(buffer, 5, GetPayload(), 0, dataLength);
    }

    public Packet(byte responseType,
                  uint responseId,
                  byte[] data,
                  int count)
    {
        if (data == null)
        {
            throw new BosMonArgumentNullException();
        }

        if (count == 0 || count > data.Length)
        {
            throw new BosMonArgumentException();
        }

        SetKind(responseType);
        SetId(responseId);
        this.data = data;
        this.dataLength = count;
    }

    public byte GetKind()
    {
        return responseType;
    }

    private void SetKind(byte value)
    {
        responseType = value;
    }

    public uint GetId()
    {
        return responseId;
    }

    private void SetId(uint value)
    {
        responseId = value;
    }

    public byte[] GetPayload()
    {
        // When the kept array is longer than the count it is replaced by a copy of the first count
        // bytes, e.g. a 10-byte array with count 4 becomes a new 4-byte array.
        if (data.Length != dataLength)
        {
            byte[] newData = new byte[dataLength];
            Array.Copy(data, 0, newData, 0, dataLength);
            data = newData;
        }

        return data;
    }

    public byte[] ToBytes()
    {
        byte[] res = new byte[5 + dataLength];

        byte[] @in = BitConverter.GetBytes(GetId());

        res[0] = GetKind();

        Array.Copy(@in, 0, res, 1, @in.Length);
        Array.Copy(data, 0, res, 5, dataLength);

        return res;
    }
}
