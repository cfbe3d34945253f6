/// <summary>
/// The plug-in's hidden texts. The texts are not in the source: each id returns the stand-in "S" + id.
/// </summary>
internal static class StringDecoder
{
    public static string GetString(int id) => "S" + id;
}
