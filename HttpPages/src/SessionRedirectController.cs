/*
 * Handles requests for index.html by logging the client out. If a "sid_b" cookie is present, its
 * value is removed from the plugin's session store. The cookie is then overwritten with an empty
 * one that has already expired. The response is a 302 redirect to /user.html, with a cross-origin
 * header added when a domain was given. The session store is fetched from the plugin instance on
 * every call instead of being held by the controller.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using HttpPages.Handlers;
using HttpPages.Models;
using HttpServer;
using HttpServer.Routing;
using HttpServer.Session;

/// <summary>
/// Ends the HTTP session and redirects to the user page.
/// </summary>
internal sealed class SessionRedirectController : BosMonApiControllerBase
{

    /// <summary>
    /// Origin allowed for cross-origin requests.
    /// </summary>
    private readonly string m_Domain;

    /// <summary>
    /// Construcor #1.
    /// </summary>
    /// <param name="aDomain">
    /// Allowed origin.
    /// </param>
    public SessionRedirectController(string aDomain)
    {
        // When this is null or empty, no Access-Control-Allow-Origin header is added to any
        // response.
        m_Domain = aDomain;
    }

    /// <summary>
    /// Clears cookie and sends redirect to <c>/user.html</c>.
    /// </summary>
    [BmRoute(BmHttpVerbs.Any, "index.html", false)]
    public async Task<BosMonActionResult> Index()
    {
        var cookie = HttpContext.Request.Cookies["sid_b"];
        if (cookie != null)
        {
            var sid_b = cookie.Value;
            // The cookie value is used directly as the session key. Without a cookie, no session
            // is touched and the redirect still happens.
            GetSessionStore().Remove(sid_b);

            // An expiry date in the past makes the browser drop the cookie. Path "/" must match
            // the path of the original cookie for this one to replace it.
            HttpContext.Response.SetCookie(new Cookie("sid_b", string.Empty, "/") { Expires = new DateTime(1970, 1, 1) });
        }
        if (!string.IsNullOrEmpty(m_Domain))
            HttpContext.Response.Headers.Add("Access-Control-Allow-Origin", m_Domain);

        // Status Found (302) together with this header sends the browser on to /user.html.
        HttpContext.Response.Headers.Add("Location", "/user.html");
        return new BosMonActionResult (HttpStatusCode.Found, "/user.html");
    }

    private static IHttpSessionStore GetSessionStore()
    {
        return HttpServerPlugin.GetInstance().GetSessionStore();
    }

    private sealed class FlagSerializable : IBosMonSerializable
    {
        /// <summary>
        /// Ctor #1.
        /// </summary>
        public FlagSerializable(bool aSuccess)
        {
            m_Success = aSuccess;
        }

        /// <summary>
        /// Writes one object with a single boolean field named "success"; the name of the object is
        /// "logout".
        /// </summary>
        public void GetSerializedData(IBosMonSerializationWriter aSerializer, IBosMonSerializationAdditionalInfo aAdditionalInfo)
        {
            aSerializer.Begin();
            aSerializer.Write("success", m_Success);
            aSerializer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo aAdditionalInfo)
        {
            return "logout";
        }

        private readonly bool m_Success;
    }
}
