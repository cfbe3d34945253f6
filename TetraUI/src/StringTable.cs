/// <summary>
/// Accessor for the part's hidden strings. Their text is not in the source, so each id stands for
/// itself as "S" + id.
/// </summary>
internal static class StringTable
{
    internal static string afo(int id) => "S" + id;
    internal static string Get(int id) => "S" + id;
}
