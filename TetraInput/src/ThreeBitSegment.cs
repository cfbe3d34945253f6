/// <summary>
/// Adds a 3-bit value after ExtendedPayload's fields, and reads and writes it in that same order.
/// </summary>
internal sealed class ThreeBitSegment : ExtendedPayload
{
	public readonly byte segmentValue;

	public ThreeBitSegment(BitStream inputData) : base(inputData)
	{
		segmentValue = inputData.ReadByte(3);
	}

	public override void Write(BitStream inputData)
	{
		base.Write(inputData);
		inputData.WriteBits(segmentValue, 3);
	}
}
