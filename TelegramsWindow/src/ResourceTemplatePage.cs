/*
 * Serves a web page whose content template is loaded by the base class from an assembly resource
 * or a local path, and sets up the variables for rendering it inside a page layout. GetVariables
 * gathers base, plugin, menu, user and title values, then renders the base class's compiled
 * template with them and cuts named sections out of the rendered text into further variables. The
 * GetCompiledTemplate override returns one of the Global layout templates, chosen from query
 * flags. RegisterHandler publishes the page under its web path.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using HttpPages.Handlers;
using HttpPages.Menu;
using HttpPages.Pages;
using HttpPages.Templates;

using HttpServer;

using BosMon.Utils;

internal sealed class ResourceTemplatePage : TemplateFromResourceOrLocalPage
{
    private readonly string WebPath;

    private readonly string PageTitle;

    /// <summary>
    /// Shared by every instance and passed to the base constructor, with both entries starting as
    /// empty strings.
    /// </summary>
    private static IDictionary<string, object> DefaultVariables;

    static ResourceTemplatePage()
    {
        DefaultVariables = new Dictionary<string, object>();
        DefaultVariables.Add("PARAM_TITLE", string.Empty);
        DefaultVariables.Add("PARAM_TEMPLATERENDERID", string.Empty);
    }

    /// <summary>
    /// The template name is kept only as the web path; the base class always gets the fixed
    /// resource name.
    /// </summary>
    public ResourceTemplatePage(string templatename, string title, Assembly resourceassembly, string localpath)
        : base(resourceassembly, localpath, ResourceTemplatePage.DefaultVariables, "resources.menu_template.html")
    {
        this.WebPath = templatename;
        this.PageTitle = title;
    }

    public void RegisterHandler(HttpModuleHandler handler)
                                            => RegisterAsPage(handler, WebPath);

    public void UnregisterPage() => Unregister();

    public override IDictionary<string, object> GetVariables(IBosMonHttpListenerContext request, CancellationToken cancel)
    {
        IMenuHandler menu = MenuProvider.GetInstance();
        var variables = base.GetVariables(request, cancel);
        variables.AddRangeEx(HttpServerPlugin.GetInstance().GetVariables());
        variables.Add("PARAM_MENU_TOP", menu.GetLinksForUser("Top", request.Account));
        variables.Add("PARAM_MENU_RECEIVE", menu.GetLinksForUser("Empfang", request.Account));
        // Null when the request carries no account.
        variables.Add("PARAM_LOGON", request.Account?.UserName);
        variables.Add("PARAM_TITLE", PageTitle);
        // Only the exact value On selects it; a missing or different value falls back to
        // Off.
        variables.Add("PARAM_TEMPLATERENDERID", request.QueryString["PARAM_TEMPLATERENDERID"] != null && request.QueryString["PARAM_TEMPLATERENDERID"] == QueryFlag.On ? QueryFlag.On : QueryFlag.Off);
        // Uses the base class's template, not this class's override, so the flag-driven layout
        // choice plays no part in this render.
        var tmp = base.GetCompiledTemplate(request, cancel).RunTemplate(variables);
        variables.Add("NAVIGATION.CONTENT", this.GetPartOfString(tmp, "NAVIGATION.CONTENT"));
        variables.Add("MAIN.MENU.CONTENT", this.GetPartOfString(tmp, "MAIN.MENU.CONTENT"));
        variables.Add("MAIN.CONTENT", this.GetPartOfString(tmp, "MAIN.CONTENT"));
        variables.Add("FOOTER.CONTENT", "LEER");
        // The key is added in both branches, so the layout always finds it.
        if (request.QueryString["fs"] != null && request.QueryString["fs"] == QueryFlag.On)
        {
            variables.Add("AP.AUTOPRINT", "window.print();");
        }
        else
        {
            variables.Add("AP.AUTOPRINT", "");
        }
        return variables;
    }

    public override ICompiledTemplate GetCompiledTemplate(IBosMonHttpListenerContext request, CancellationToken cancel)
    {
        // Dark only affects the blank and wm layouts.
        bool dark = request.QueryString["dark"] != null && request.QueryString["dark"] == QueryFlag.On;

        // Checked first, so it wins over fs, wm and e.navi; for example ?fs=On&wm=On still returns
        // FullscreenTemplate.
        if (request.QueryString["PARAM_TEMPLATERENDERID"] != null && request.QueryString["PARAM_TEMPLATERENDERID"] == QueryFlag.On)
        {
            return dark ? Global.BlankBlackTemplate : Global.BlankTemplate;
        }

        if (request.QueryString["fs"] != null && request.QueryString["fs"] == QueryFlag.On)
        {
            return Global.FullscreenTemplate;
        }

        if (request.QueryString["wm"] != null && request.QueryString["wm"] == QueryFlag.On)
        {
            return dark ? Global.BlackTemplate : Global.WhiteTemplate;
        }

        if (request.QueryString["e.navi"] != null && request.QueryString["e.navi"] == QueryFlag.On)
        {
            return Global.IFrameTemplateLeftMenu;
        }

        // Reached when none of the four flags equals On.
        return Global.DefaultTemplateLeftMenu;
    }
}
