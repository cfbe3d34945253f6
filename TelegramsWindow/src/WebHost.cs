using System.Collections.Generic;
using HttpPages.Handlers;
using HttpPages.Menu;

/// <summary>
/// The plug-in's module on the public web server: the windows' pages, streams and APIs under
/// "/BosMon/..." (the module is named after that first path segment), and their links in one
/// section of the web menu (keyed by its URL) while it holds at least one.
/// </summary>
internal sealed class WebHost : HttpModuleHandler
{
    private const string MenuKey = "/BosMon/Telegrams/";

    private MenuLink section;

    public WebHost() : base("BosMon")
    {
    }

    public MenuLink AddMenuLink(string url, string text, string tag)
    {
        IDictionary<string, MenuLink> menu = MenuProvider.GetInstance();
        if (section == null)
        {
            section = new MenuLink(ResourceStrings.GetString(-2076579342));
            menu[MenuKey] = section;
        }
        var link = new MenuLink(tag, text, url, null);
        section.Links.Add(link);
        return link;
    }

    public void RemoveMenuLink(MenuLink link)
    {
        if (section == null)
            return;
        section.Links.Remove(link);
        if (section.Links.Count == 0)
        {
            IDictionary<string, MenuLink> menu = MenuProvider.GetInstance();
            menu.Remove(MenuKey);
            section = null;
        }
    }
}
