/// <summary>
/// One column of the telegram list: its name, caption, id (its TelegramColumn value) and defaults
/// (display position, width, shown).
/// </summary>
internal sealed class ColumnDefinition
{
    public ColumnDefinition(string name, string displayName, int columnId, int width, bool visible)
    {
        Name = name;
        DisplayName = displayName;
        ColumnId = columnId;
        DefaultSecondaryValue = width;
        DefaultEnabled = visible;
    }

    public string Name { get; }

    public string DisplayName { get; }

    public int ColumnId { get; }

    public string Identifier => Name;

    public string Caption => DisplayName;

    /// <summary>The default display position is the column's own place.</summary>
    public int DefaultPrimaryValue => ColumnId;

    /// <summary>The default width.</summary>
    public int DefaultSecondaryValue { get; }

    public bool DefaultEnabled { get; }
}
