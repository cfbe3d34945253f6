/// <summary>
/// The plug-in's hidden texts. The texts are not in the source: each id returns the stand-in "S" + id.
/// </summary>
internal static class StringResources
{
    public static string Lookup(int id) => "S" + id;
}
