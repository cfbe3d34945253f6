/// <summary>
/// Accessor of the part's hidden texts; the texts are not in the repo, so each id stands in as "S" + id.
/// </summary>
internal static class TextResources {
	public static string GetText(int id) {
		return "S" + id;
	}
}
