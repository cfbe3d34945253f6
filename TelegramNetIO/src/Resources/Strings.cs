namespace TelegramNetIO.Resources.Strings
{
	/// <summary>
	/// Resource texts of the part by name. The texts are not in the repository: each returns its own name.
	/// </summary>
	internal static class Strings
	{
		public static string HTTPEventBridgeTelegramInvalid => nameof(HTTPEventBridgeTelegramInvalid);
		public static string RequestBodyIsInvalid => nameof(RequestBodyIsInvalid);
		public static string ERROR_READING_CFG_STORAGE => nameof(ERROR_READING_CFG_STORAGE);
	}
}
