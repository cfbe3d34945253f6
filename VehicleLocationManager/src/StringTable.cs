/// <summary>
/// Accessor for the part's hidden strings. Their text is not in the source, so each id stands for
/// itself as "S" + id.
/// </summary>
internal static class StringTable
{
    internal static string gr(int id) => "S" + id;
}
