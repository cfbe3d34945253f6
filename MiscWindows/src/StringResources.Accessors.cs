/// <summary>
/// The names under which the files call the part's string decoder (StringResources.Resolve): hidden texts, "S" + id.
/// </summary>
internal static partial class StringResources
{
	internal static string Get(int index) => Resolve(index);

	internal static string GetString(int index) => Resolve(index);

	internal static string aum(int index) => Resolve(index);

	internal static string Str1452 => Resolve(1452);

	internal static string Str2803 => Resolve(2803);
}
