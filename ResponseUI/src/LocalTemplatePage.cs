/*
 * Renders an HTML page in two stages. GetVariables runs the page's own template through the base
 * class and lifts its BLOCK, FOOTER and CONTENT parts into the variable set. GetCompiledTemplate
 * picks the surrounding layout from the query string. The variables also carry the plugin's shared
 * values, the menu links and name of the current account, the header text, and a form action that
 * keeps the fullscreen flag.
 */
using BosMon.Utils;
using HttpPages.Menu;
using HttpPages.Pages;
using HttpPages.Templates;
using HttpServer;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

internal sealed class LocalTemplatePage : TemplateFromResourceOrLocalPage
{
	private readonly string headerText;
	private static IDictionary<string, object> staticVariables;

	static LocalTemplatePage()
	{
		staticVariables = new Dictionary<string, object>();
		staticVariables.Add("HEADER", string.Empty);
	}

	/// <summary>
	/// The two path parts are joined as they are, with no separator added between them.
	/// </summary>
	public LocalTemplatePage(string header, Assembly assemblyTemplateSearch, string baseResourcePath, IDictionary<string, object> templateVariables, string relativePath)
		:
		base(assemblyTemplateSearch, baseResourcePath + relativePath, templateVariables, "text/html")
	{
		this.headerText = header;
	}

	public override IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context, CancellationToken ct)
	{
		var menu = MenuProvider.GetInstance();
		IDictionary<string, object> dict = base.GetVariables(context, ct);
		dict.AddRangeEx(HttpServer.HttpServerPlugin.GetInstance().GetVariables());
		dict.Add("LEFT_LINKS", menu.GetLinksForUser(MenuPlacementKeys.Left, context.Account));
		dict.Add("RIGHT_LINKS", menu.GetLinksForUser(MenuPagesModule.menuKey, context.Account));
		dict.Add("USER_NAME", context.Account?.UserName);

		dict.Add("HEADER", headerText);

		// This calls the base version on purpose, so the page's own template runs here and not the
		// layout chosen by the override below.
		var compiledTemplate = base.GetCompiledTemplate(context, ct);
		var txt = compiledTemplate.RunTemplate(dict);

		dict.Add("BLOCK", base.GetPartOfString(txt, "BLOCK"));
		dict.Add("FOOTER", base.GetPartOfString(txt, "FOOTER"));
		dict.Add("CONTENT", base.GetPartOfString(txt, "CONTENT"));

		if (context.Request.QueryString["fullscreen"] != null && context.Request.QueryString["fullscreen"] == "true")
			dict.Add("FORM_ACTION", "?fullscreen=true");
		else
			dict.Add("FORM_ACTION", "?fullscreen=false");
		return dict;
	}

	public override ICompiledTemplate GetCompiledTemplate(IBosMonHttpListenerContext context, CancellationToken cancellationToken)
	{
		// nomenu=true wins over fullscreen=true, and black=true only picks the dark variant of
		// those two. For example, ?nomenu=true&fullscreen=true&black=true gives
		// BlankBlackTemplate, while ?black=true alone still gives DefaultTemplateLeftMenu.
		bool isDark = context.Request.QueryString["black"] != null && context.Request.QueryString["black"] == "true";

		if (context.Request.QueryString["nomenu"] != null && context.Request.QueryString["nomenu"] == "true")
		{
			if (!isDark)
				return Global.BlankTemplate;
			else
				return Global.BlankBlackTemplate;
		}

		if (context.Request.QueryString["fullscreen"] != null && context.Request.QueryString["fullscreen"] == "true")
		{
			if (!isDark)
				return Global.FullscreenTemplate;
			else
				return Global.FullscreenBlackTemplate;
		}
		return Global.DefaultTemplateLeftMenu;
	}

}
