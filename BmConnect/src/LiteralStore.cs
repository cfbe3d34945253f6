/// <summary>
/// Accessor of the hidden strings; their text is not in the source, so each id stands for itself.
/// </summary>
internal static class LiteralStore
{
    public static string ahk(int id)
    {
        return "S" + id;
    }
}
