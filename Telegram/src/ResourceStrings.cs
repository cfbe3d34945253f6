/// <summary>
/// Accessors of the part's hidden strings; their texts are not in the repo. <c>ResourceStrings2.GetString(id)</c>
/// gives "S" + id, the named accessors their own names.
/// </summary>
internal static class ResourceStrings2 {
	public static string GetString(int id) {
		return "S" + id;
	}
}

internal static class ResourceStrings {
	public static string GetLocalizedString1() { return nameof(GetLocalizedString1); }
	public static string GetLocalizedString2() { return nameof(GetLocalizedString2); }
	public static string GetLocalizedString3() { return nameof(GetLocalizedString3); }
	public static string GetLocalizedString4() { return nameof(GetLocalizedString4); }
	public static string GetLocalizedString5() { return nameof(GetLocalizedString5); }
	public static string GetLocalizedString7() { return nameof(GetLocalizedString7); }
	public static string GetLocalizedString8() { return nameof(GetLocalizedString8); }
}
