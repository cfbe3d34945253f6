/// <summary>
/// Pairs a display name with an arbitrary Tag and shows the name as its text.
/// </summary>
public sealed class SourceListItem
{
    public string Name;

    public object Tag;

    public SourceListItem(string name)
    {
        this.Name = name;
    }

    public override string ToString()
    {
        return this.Name;
    }
}
