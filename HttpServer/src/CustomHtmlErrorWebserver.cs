/// <summary>
/// Names of the cookies the web server reads: the session id (as the log-in pages set it) and
/// "user:password" for cookie log-in.
/// </summary>
internal static class CustomHtmlErrorWebserver
{
	public const string CookieNameSession = "sid_b";
	public const string CookieNameBasicAuthUserPwd = "BasicAuthUserPwd";
}
