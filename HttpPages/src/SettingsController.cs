/*
 * Answers a GET for settings.json with the signed-in account's user name and its menu links, and
 * refuses requests that carry no account. Links come from the shared menu provider and are wrapped
 * one by one into result objects. The payload then serializes itself as an object with a UserName
 * field and a Links array.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using BosMon.ConnectorsBase.Coordinator;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using HttpPages.Accounts;
using HttpPages.Handlers;
using HttpPages.Models;
using HttpPages.Results;
using HttpServer;
using HttpServer.Routing;
using HttpServer.TokenService;

using HttpPages.Menu;
using BosMon.Classes;

internal sealed class SettingsController : BosMonApiControllerBase
{

    /// <summary>
    /// Merged content for Navigation Menu as Json
    /// </summary>
    /// <returns>Cascaded Navigation Menu as Json</returns>
    [BmRoute(BmHttpVerbs.Get, "settings.json", false)]
    public async System.Threading.Tasks.Task<BosMonActionResult> GetSettings()
    {
        // The user name and link lookups below depend on an account being set, so requests without
        // one stop here.
        if (HttpContext.Account is null)
        {
            return Forbidden();
        }


        var result = new UserMenuPayload();
        result.SetName(HttpContext.Account.UserName);

        var menuProvider = MenuProvider.GetInstance();
        // ProcessLink is an iterator, so links are wrapped only when the serializer enumerates
        // them, not at this point.
        var links = this.ProcessLink(menuProvider.GetAllLinksForUser(HttpContext.Account));
        result.SetLinks(links);

        return OK(result);
    }

    private IEnumerable<MenuLinkResult> ProcessLink(IEnumerable<MenuLink> navigationMenuitems)
    {
        foreach (var item in navigationMenuitems)
        {
            yield return new MenuLinkResult(item);
        }
    }

    private sealed class UserMenuPayload : IBosMonSerializable
    {
        private string _userName;

        private IEnumerable<MenuLinkResult> _links;

        public string GetName() => _userName;

        public void SetName(string value)
        {
            _userName = value;
        }

        public IEnumerable<MenuLinkResult> GetLinks() => _links;

        public void SetLinks(IEnumerable<MenuLinkResult> value)
        {
            _links = value;
        }


        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
        {
            // Begin and End bracket the object, and the fields are written between them.
            writer.Begin();
            writer.Write("UserName", GetName());
            // The deferred link sequence is enumerated here, during serialization.
            writer.WriteAsArray("Links", GetLinks(), info);
            writer.End();
        }


        /// <inheritdoc />
        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) => "MergedSettings";
    }
}
