// XPTable stand-in (see README, "XPTable"): the string tables that the linked copies call are not in the library; each
// hidden text stands in as "S" + its id.
internal static class StringTable
{
	public static string Get(int id) => "S" + id;
	public static string GetString(int id) => "S" + id;
}

internal static class StringResources
{
	public static string Resolve(int id) => "S" + id;
}

// The column chooser's named texts (030's ColumnEditorDialog): each its own name.
internal static class Strings
{
	public static string Cancel => nameof(Cancel);
	public static string Close => nameof(Close);
	public static string LabelCheckboxExpandHeader => nameof(LabelCheckboxExpandHeader);
	public static string LabelColumnWidth => nameof(LabelColumnWidth);
	public static string LabelSelectTag => nameof(LabelSelectTag);
	public static string MoveDown => nameof(MoveDown);
	public static string MoveUp => nameof(MoveUp);
	public static string Properties => nameof(Properties);
	public static string TagName => nameof(TagName);
}
