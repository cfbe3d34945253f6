namespace HttpPages.Library
{
	/// <summary>
	/// Names of this part's folders, page paths and page templates (embedded resources under <c>Web/</c>).
	/// </summary>
	internal static class Const
	{
		/// <summary>Custom page files (templates, resources) under the app-data folder.</summary>
		public const string HttpPagesFolder = "\\HttpPages";
		public const string HttpPagesImgFolder = "\\HttpPages\\img";

		/// <summary>Web folders of the resource handlers and the resource folders they serve.</summary>
		public const string Alias_ResourceFiles = "/resources/";
		public const string ResourceFilesFolder = "Web/resources/";
		public const string Alias_MainResourceFiles = "/main/";
		public const string MainResourceFilesFolder = "Web/main/";

		public const string ErrorFolder = "/error/*";

		/// <summary>The log-in page (served at the server root with the standard layout) and its folder.</summary>
		public const string Template_Login = "/login.html";
		public const string Template_LoginFolder = "/login/*";
		public const string LoginPage = "text/html";

		/// <summary>Root of the menu shown on the log-in page.</summary>
		public const string MenuLink_Admin = "/";

		public const string Template_Standard = "Web/templates/standard.html";
		public const string Template_StandardBlack = "Web/templates/standard_black.html";
		public const string Template_Header = "Web/templates/header.html";
		public const string Template_HeaderBlack = "Web/templates/header_black.html";
		public const string Template_IFrameLeftmenu = "Web/templates/iframe_leftmenu.html";
		public const string Template_White = "Web/templates/white.html";
		public const string Template_Black = "Web/templates/black.html";
		public const string Template_Fullscreen = "Web/templates/fullscreen.html";
		public const string Template_FullscreenBlack = "Web/templates/fullscreen_black.html";
	}
}
