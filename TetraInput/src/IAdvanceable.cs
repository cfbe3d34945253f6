/// <summary>
/// Single-step contract: implementers move forward each time Advance is called.
/// </summary>
internal interface IAdvanceable
{
	void Advance();
}
