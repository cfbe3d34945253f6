/// <summary>
/// Contract for a sink that takes BitStream data through its Write method.
/// </summary>
internal interface IMessageSink
{
	void Write(BitStream data);
}
