namespace BosMon
{
	/// <summary>
	/// Common texts of the core by name. The texts are not in the repository: each returns its own name.
	/// </summary>
	public static class Strings
	{
		public static string UnknownText => nameof(UnknownText);
	}
}
