namespace CommonCode.Globalize
{
	/// <summary>
	/// The telegram type names that EventVariablesCollection reads: the resource is not in the source, so each text
	/// returns its own name.
	/// </summary>
	internal static class STR
	{
		internal static class SYSTEM_TELEGRAMTYPE
		{
			public static string TELEGRAMTYPE_ZVEI => nameof(TELEGRAMTYPE_ZVEI);
			public static string TELEGRAMTYPE_FMS => nameof(TELEGRAMTYPE_FMS);
			public static string TELEGRAMTYPE_POCSAG => nameof(TELEGRAMTYPE_POCSAG);
		}
	}
}
