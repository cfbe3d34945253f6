// Hidden texts of this part: its string table is not in the source. Each id stands for itself as "S" + id
// The three accessor names are the ones the files call.
internal static class StringTable
{
	public static string bhu(int id) => "S" + id;

	public static string Get(int id) => "S" + id;

	public static string GetString(int id) => "S" + id;
}
