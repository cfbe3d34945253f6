/// <summary>
/// Decoder of hidden texts of the handler classes: the texts are not in the source, each id stands for itself.
/// </summary>
internal static class Xstrings
{
	internal static string jr(int id) => "S" + id;
}
