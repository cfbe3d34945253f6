/// <summary>
/// Reads a parsed line as key, code and description by position, so the line needs at least three
/// items.
/// </summary>
internal sealed class ColumnTriplet : QuotedList, INamedEntry, IRecord
{
    public string GetKey()
    {
        return Items[0];
    }

    public string GetCode()
    {
        return Items[1];
    }

    public string GetDescription()
    {
        return Items[2];
    }
}
