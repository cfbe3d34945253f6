internal interface IDataReceiver
{
	/// <summary>
	/// Accepts incoming data as a bit stream.
	/// </summary>
	void Receive(BitStream data);
}
