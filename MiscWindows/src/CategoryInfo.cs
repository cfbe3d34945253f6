/// <summary>
/// Read-only name, order value and tooltip; ToString returns the name, so controls that show
/// objects as text display it.
/// </summary>
internal sealed class CategoryInfo
{
    public readonly string Name;
    public readonly int Order;
    public readonly string Tooltip;

    public CategoryInfo(string name, int order, string tooltip)
    {
        Name = name;
        Tooltip = tooltip;
        Order = order;
    }

    public override string ToString()
    {
        return Name;
    }
}
