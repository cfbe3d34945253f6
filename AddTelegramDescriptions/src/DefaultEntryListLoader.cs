/// <summary>
/// Reads addresses from the lines of a file section.
/// </summary>
internal sealed class DefaultEntryListLoader : SectionFileParser
{
	/// <summary>
	/// Constructor.
	/// </summary>
	public DefaultEntryListLoader()
	{
		// Only lines in this named section are handed to ParseLine.
		SetSectionName(ResourceStrings.GetString(401562303));
	}

	protected override void ParseLine(string line)
	{
		// Each line becomes one address with no filtering at this level.
		ParsedAddress address = new ParsedAddress(line);
		GetItems().Add(address);
	}
}
