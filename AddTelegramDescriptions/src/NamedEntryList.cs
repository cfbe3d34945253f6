/// <summary>
/// Liest die Einträge eines Abschnitts zeilenweise ein.
/// </summary>
internal sealed class NamedEntryList : SectionFileParser
{
	public NamedEntryList()
	{
		this.SetSectionName(ResourceStrings.GetString(401562274));
	}

	protected override void ParseLine(string line)
	{
		// Each line of the section becomes one record, in file order; blank lines are not filtered
		// here.
		DirectionRecordParser record = new DirectionRecordParser(line);
		this.GetItems().Add(record);
	}
}
