/*
 * Renders a page inside the left-menu layout, which GetCompiledTemplate returns for every request.
 * GetVariables runs the page's own template through the base class with the plugin's shared
 * values, the menu links and the current user name. It adds only the BLOCK part to the variables,
 * with no header, footer, content or form action.
 */
using BosMon.Utils;
using HttpPages.Menu;
using HttpPages.Pages;
using HttpPages.Templates;
using HttpServer;
using System.Collections.Generic;
using System.Threading;

internal sealed partial class SimpleTemplatePage : TemplateFromResourceOrLocalPage
{
	public override IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context, CancellationToken ct)
	{
		var menu = MenuProvider.GetInstance();
		IDictionary<string, object> dict = base.GetVariables(context, ct);
		dict.AddRangeEx(HttpServer.HttpServerPlugin.GetInstance().GetVariables());
		dict.Add("LEFT_LINKS", menu.GetLinksForUser(MenuPlacementKeys.Left, context.Account));
		dict.Add("RIGHT_LINKS", menu.GetLinksForUser(MenuPagesModule.menuKey, context.Account));
		dict.Add("USER_NAME", context.Account?.UserName);

		var compiledTemplate = base.GetCompiledTemplate(context, ct);
		var txt = compiledTemplate.RunTemplate(dict);

		dict.Add("BLOCK", base.GetPartOfString(txt, "BLOCK"));
		return dict;
	}

	public override ICompiledTemplate GetCompiledTemplate(IBosMonHttpListenerContext context, CancellationToken cancellationToken)
	{
		return Global.DefaultTemplateLeftMenu;
	}
}
