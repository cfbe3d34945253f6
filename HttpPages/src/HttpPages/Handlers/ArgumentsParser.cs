namespace HttpPages.Handlers
{
	/// <summary>
	/// Base of the arguments an API or channel page parses from its request (subclasses read the query or form in their constructors).
	/// </summary>
	public class ArgumentsParser
	{
	}
}
