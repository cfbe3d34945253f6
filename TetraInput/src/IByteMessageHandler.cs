/// <summary>
/// Contract that pairs reading single bytes with writing BitStream data.
/// </summary>
internal interface IByteMessageHandler
{
	byte GetByte();

	void Write(BitStream data);
}
