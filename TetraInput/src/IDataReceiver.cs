/// <summary>
/// Contract for a receiver that takes BitStream data through Write.
/// </summary>
internal interface IDataReceiver
{
	void Write(BitStream data);
}
