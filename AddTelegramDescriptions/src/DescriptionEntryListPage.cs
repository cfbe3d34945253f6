/// <summary>
/// Parses one named file section, turning each line passed to ParseLine into a
/// ValidatedAddressParser appended to the item list.
/// </summary>
sealed class DescriptionEntryListPage : SectionFileParser
{
    public DescriptionEntryListPage()
    {
        this.SetSectionName(ResourceStrings.GetString(401562346));
    }

    protected override void ParseLine(string line)
    {
        ValidatedAddressParser entry = new ValidatedAddressParser(line);
        this.GetItems().Add(entry);
    }
}
