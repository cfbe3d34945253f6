/*
 * Holds a fixed-length BitArray with one cursor shared by reads and writes, and handles multi-bit
 * values most significant bit first. The byte constructor fills it for reading and can bit-reverse
 * each byte first. The size constructor makes a zeroed stream for writing, and ToByteArray packs
 * the written bits back into bytes.
 */
using System;
using System.Collections;
using System.Linq;
using BosMon.Exceptions;

internal sealed class BitStream
{
	public BitStream(byte[] data, bool reverseBitOrder)
	{
		// BitArray puts each byte's lowest bit first, so reversing every byte makes the stream
		// read each byte from its highest bit; the clone leaves the caller's array untouched.
		if (reverseBitOrder)
		{
			data = (byte[])data.Clone();
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = BitStream.ReverseTable[(int)data[i]];
			}
		}
		bits = new BitArray(data);
	}

	public BitStream(int bitsTotal)
	{
		bits = new BitArray(bitsTotal);
	}

	public int GetRemainingBits()
	{
		return bits.Count - position;
	}

	public int GetPosition()
	{
		return position;
	}

	/// <summary>
	/// Writes the low bitCount bits of value from bit bitCount-1 down to bit 0; writing past the
	/// array's length throws from BitArray instead of growing the array.
	/// </summary>
	public void WriteBits(uint value, int bitCount)
	{
		while (bitCount-- > 0)
		{
			bits.Set(position++, ((long)value & (long)(1 << bitCount)) > 0L);
		}
	}

	public void WriteBits(byte value, int bitCount)
	{
		while (bitCount-- > 0)
		{
			bits.Set(position++, ((int)value & 1 << bitCount) > 0);
		}
	}

	public void WriteBits(byte[] bytes)
	{
		for (int i = 0; i < bytes.Length; i++)
		{
			WriteBits(bytes[i], 8);
		}
	}

	public void WriteBits(bool value)
	{
		bits.Set(position++, value);
	}

	private void EnsureBits(int bitCount)
	{
		int remainBits = GetRemainingBits();
		if (remainBits < bitCount)
		{
			throw new BosMonFormatException(string.Format(StringTable.GetString2(444655661), bitCount, GetRemainingBits()));
		}
	}

	/// <summary>
	/// The first bit read becomes the most significant one, so bits 1,0,1,1 with bitCount 4 give
	/// 11; a bitCount of zero returns 0 and leaves the cursor where it is.
	/// </summary>
	public uint ReadUInt(int bitCount)
	{
		if (bitCount > 32)
		{
			throw new BosMonArgumentException(string.Format(StringTable.GetString2(444655720), bitCount));
		}
		EnsureBits(bitCount);
		uint num = 0U;
		while (bitCount-- > 0)
		{
			num <<= 1;
			if (bits.Get(position++))
			{
				num |= 1U;
			}
		}
		return num;
	}

	public byte ReadByte(int bitCount)
	{
		if (bitCount > 8)
		{
			throw new BosMonArgumentException(string.Format(StringTable.GetString2(444657568), bitCount));
		}
		EnsureBits(bitCount);
		byte b = 0;
		while (bitCount-- > 0)
		{
			b <<= 1;
			if (bits.Get(position++))
			{
				b |= 1;
			}
		}
		return b;
	}

	public byte[] ReadAllBytes()
	{
		if (GetRemainingBits() % 8 != 0)
		{
			throw new BosMonFormatException(StringTable.GetString2(444657556));
		}
		int num = GetRemainingBits() / 8;
		byte[] array = new byte[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = ReadByte(8);
		}
		return array;
	}

	public byte[] ReadBytes(int num)
	{
		// Both byte readers demand a byte-aligned remainder, so after an odd-width read they throw
		// even when enough bits remain.
		if (GetRemainingBits() % 8 != 0)
		{
			throw new BosMonFormatException(StringTable.GetString2(444657556));
		}
		if (GetRemainingBits() < num * 8)
		{
			throw new BosMonFormatException(StringTable.GetString2(444657662));
		}
		byte[] array = new byte[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = ReadByte(8);
		}
		return array;
	}

	public bool ReadBool()
	{
		EnsureBits(1);
		return bits.Get(position++);
	}

	public byte[] ToByteArray()
	{
		// Packs only the bits before the cursor, most significant bit first, and pads the last
		// byte with zero bits: three written bits 1,0,1 give the single byte 0xA0.
		byte[] array = new byte[(GetPosition() + 7) / 8];
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < GetPosition(); i++)
		{
			if (bits[i])
			{
				array[num] |= (byte)(1 << 7 - num2);
			}
			num2++;
			if (num2 == 8)
			{
				num2 = 0;
				num++;
			}
		}
		return array;
	}

	private BitArray bits;

	private int position;

	/// <summary>
	/// Maps each byte value to its bit-reversed value, for example 0x06 to 0x60.
	/// </summary>
	private static readonly byte[] ReverseTable = (from b in Enumerable.Range(0, 256)
	select (byte)((b & 1) << 7 | (b & 2) << 5 | (b & 4) << 3 | (b & 8) << 1 | (b & 16) >> 1 | (b & 32) >> 3 | (b & 64) >> 5 | (b & 128) >> 7)).ToArray<byte>();
}
