/*
 * Base for records carrying text in a bit stream. After the base element header come a presence
 * bit, a 7-bit text code and, when the bit is set, a 24-bit count, then text whose encoding the
 * code selects. One constructor reads these fields from a stream and the other builds them from
 * values. Write and WriteText emit them in the same order.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Utils;
using System;


internal abstract class TextRecord : ProtocolElement
{
	protected TextRecord(byte type, BitStream stream) : base(type, stream)
	{
		this.HasCount = stream.ReadBool();
		this.Code = stream.ReadByte(7);
		if (this.HasCount)
		{
			this.Count = stream.ReadUInt(24);
		}
	}

	protected TextRecord(byte code, string text, byte kind, uint? count) : base(0, 0, true, false, kind)
	{
		Gsm7Text.ValidateAsciiText(code, text);
		uint? num = count;
		// The count must fit in 24 bits, so 16777215 is the largest accepted value; a null count
		// skips the check and no count is written.
		if (((num.GetValueOrDefault() > 16777215U) & (num != null)))
		{
			throw new BosMonArgumentException(StringTable.GetString2(444646572));
		}
		this.HasCount = (count != null);
		this.Count = ((count != null) ? count.GetValueOrDefault() : 0U);
		this.Code = code;
		this.SetText(text);
	}

	public string Text()
	{
		return this.text;
	}

	private void SetText(string value)
	{
		this.text = value;
	}

	protected void ReadText(BitStream stream)
	{
		// Decodes the bytes ReadAllBytes returns, using the encoding chosen by Code.
		this.SetText(Gsm7Text.DecodeText(this.Code, stream.ReadAllBytes()));
	}

	public override void Write(BitStream stream)
	{
		base.Write(stream);
		stream.WriteBits(this.HasCount);
		stream.WriteBits(this.Code, 7);
		if (this.HasCount)
		{
			stream.WriteBits(this.Count, 24);
		}
	}

	protected void WriteText(BitStream stream)
	{
		stream.WriteBits(Gsm7Text.GetEncodingFor(this.Code).GetBytes(this.Text()));
	}

	public readonly bool HasCount;

	public readonly uint Count;

	public readonly byte Code;

	private string text;
}
