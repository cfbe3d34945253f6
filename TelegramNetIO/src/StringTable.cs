// Hidden texts of this part: its string table is not in the source. Each id stands for itself as "S" + id.
// The two accessor names are the ones the files call.
internal static class StringTable
{
	public static string Get(int id) => "S" + id;

	public static string wa(int id) => "S" + id;
}
