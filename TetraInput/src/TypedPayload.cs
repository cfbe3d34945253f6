using System;
using System.Numerics;

internal sealed class TypedPayload
{
	public readonly byte Type;

	public readonly IByteMessageHandler Body;

	public TypedPayload(byte a, IByteMessageHandler b)
	{
		Type = a;
		Body = b;
	}

	public TypedPayload(BitStream a)
	{
		Type = a.ReadByte(8);
		switch (Type)
		{
		case 0:
			Body = new TripleCodeRecord(a);
			break;
		case 8:
			Body = new MessageHeader(a);
			break;
		// Unknown types carry an 8-bit length followed by that many raw bytes.
		default:
		{
			int size = a.ReadByte(8);
			Body = new BinaryPayload(a.ReadBytes(size));
			break;
		}
		}
	}

	public void Write(BitStream a)
	{
		a.WriteBits(Type, 8);
		// The second byte comes from the body itself, mirroring the length byte read for unknown
		// types.
		a.WriteBits(Body.GetByte(), 8);
		Body.Write(a);
	}
}
