/// <summary>
/// The plug-in's hidden texts. Their resource is not in the source: each stands in as "S" + id.
/// </summary>
internal static class StringTable
{
	public static string Get(int id) => "S" + id;
	public static string GetString(int id) => "S" + id;
	public static string asa(int id) => "S" + id;
}
