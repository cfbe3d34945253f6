/*
 * Registers a template page and a resource handler under menuKey when constructed. It also manages
 * a menu section in the shared MenuProvider dictionary. The first AddMenuLink creates a section
 * link under the root "/" entry and stores it under menuKey, and every link after that is added
 * inside it. Removing the last link takes the section out again and clears menuItemAdded, so the
 * next add creates it anew.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HttpPages.Handlers;
using HttpPages.Menu;
using HttpPages.Pages;

internal sealed class MenuPagesModule : HttpModuleHandler
{
    public static string menuKey = "{ResponsePageName}";

    public static string defaultMenuGroup = "{ResponseToolbarPageName}";

    public MenuPagesModule() :
        base(menuKey)
    {
        RegisterPages();
    }

    public void RegisterPages()
    {
        var assembly = Assembly.GetExecutingAssembly();

        var page = new SimpleTemplatePage(assembly,
            "{ResponsePageName}",
            new Dictionary<string, object>(),
            "{ResponsePageFile}");
        // The page path is built from the directory, menuKey and the file part.
        page.RegisterAsPage(this, "{PageDir}" + menuKey + "{PageFile}");
        var resources = new ResourceFilesOrLocalHandler(assembly, new Tuple<string, string>("{ResourceLocation}", "{ResourceLocation}"));
        resources.Register(this);
    }

    private bool menuItemAdded;

    public MenuLink AddMenuLink(string text, string fullUrl, string tag)
    {
        // The section must exist before the menu[menuKey] lookup below, or the dictionary indexer
        // would find no entry.
        if (!menuItemAdded)
            AddMenuLinkToMenu();
        IDictionary<string, MenuLink> menu = MenuProvider.GetInstance();
        var main = menu[menuKey];
        var link = new MenuLink(null, fullUrl, text, tag);
        main.Links.Add(link);
        return link;
    }

    public void RemoveMenuLink(MenuLink link)
    {
        IDictionary<string, MenuLink> menu = MenuProvider.GetInstance();
        // This lookup only works after an AddMenuLink has created the section; otherwise menuKey
        // has no entry.
        var main = menu[menuKey];
        main.Links.Remove(link);
        // An empty section is removed so the root menu does not keep showing an entry with no
        // links.
        if (main.Links.Count == 0)
            RemoveMenuSectionFromMenu();
    }

    private void AddMenuLinkToMenu()
    {
        if (!menuItemAdded)
        {
            IDictionary<string, MenuLink> menu = MenuProvider.GetInstance();
            var link = new MenuLink(null, "{ResponseToolbarPageName}", "{MainMenuEntry}", String.Empty);
            // the main menu is 033's root menu (MenuLink_Admin, "/")
            menu["/"].Links.Add(link);

            // Storing the section under menuKey is what lets AddMenuLink and RemoveMenuLink find
            // it later.
            menu[menuKey] = link;
            menuItemAdded = true;
        }
    }

    private void RemoveMenuSectionFromMenu()
    {
        // Does nothing when no section was added, so repeated calls have no effect.
        if (menuItemAdded)
        {
            IDictionary<string, MenuLink> menu = MenuProvider.GetInstance();
            var link = menu[menuKey];

            menu.Remove(menuKey);
            
            menu["/"].Links.Remove(link);
            
            menuItemAdded = false;
        }
    }
}
