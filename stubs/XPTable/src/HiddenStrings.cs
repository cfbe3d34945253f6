// XPTable stand-in (see README, "XPTable"): the string tables that the linked copies call are not in the library; each
// hidden text stands in as "S" + its id (PLAN.md, "Hidden strings").
internal static class StringTable
{
	public static string Get(int id) => "S" + id;
	public static string GetString(int id) => "S" + id;
}

internal static class StringResources
{
	public static string Resolve(int id) => "S" + id;
}
