/// <summary>
/// Reads a named section and turns each of its lines into an AddressParser item.
/// </summary>
internal sealed class RecordListPage : SectionFileParser
{
    public RecordListPage()
    {
        SetSectionName(ResourceStrings.GetString(401562248));
    }

    protected override void ParseLine(string line)
    {
        AddressParser parser = new AddressParser(line);
        GetItems().Add(parser);
    }
}
