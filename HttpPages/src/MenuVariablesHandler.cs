/*
 * Supplies template variables for a menu page: plugin-wide variables, the menu links for the
 * requesting account starting from "/", and that account's user name.
 */
using System.Collections.Generic;
using System.Threading;
using BosMon.Utils;
using HttpPages.Handlers;
using HttpServer;

internal sealed class MenuVariablesHandler : TemplateFileHandler {
    public MenuVariablesHandler(string uri, HttpPages.Templates.ICompiledTemplate template, string contentType)
        : base(uri, template, contentType) {
    }

    /// <summary>Returns the collection of template variables</summary>
    protected override IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context,
                                                                CancellationToken cancellationToken) {
        var menu = HttpPages.Menu.MenuProvider.GetInstance();

        var vars = new Dictionary<string, object>();

        vars.AddRangeEx(HttpServerPlugin.GetInstance().GetVariables());
        vars.Add("links", menu.GetLinksForUser("/", context.Account));
        // Requests without an account still get the key, with a null value.
        vars.Add("username", context.Account?.UserName);
        return vars;
    }
}
