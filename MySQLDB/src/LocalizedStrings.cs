// Hidden-string accessor: the texts behind the ids are not in the repo; each id stands in as "S" + id.
internal static class LocalizedStrings {
	internal static string hh(int id) { return "S" + id; }

	internal static string GetString(int id) { return "S" + id; }
}
