/*
 * Accepts WebSocket requests on the server's internal path, checks access when authentication is
 * on, and passes each allowed request to the WebSocket handler registered for its path. The
 * constructor registers OnRequest, which forwards to HandleRequest. That method chooses an account
 * (the holder's session account, or else the active "Public" account) and runs the path check. It
 * tracks the connection in the server's Connections table while the handler runs. It then writes
 * the resulting status as the body if headers are still unsent, and reports the request through
 * HandleRequestAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon;
using BosMon.Log;
using BosMon.UserManagement;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Net;
using HttpStatusCode = System.Net.HttpStatusCode;

// ReSharper disable once CheckNamespace
internal sealed class AuthorizedWebModule : WebModuleBase
{
    readonly WebServer2 oServer;
    /// <summary>
    /// May be null; then, like an empty Get() result, only the "Public" account decides access.
    /// </summary>
    readonly ItemHolder _accountHolder;

    public AuthorizedWebModule(WebServer2 server, ItemHolder holder)
    {
        _accountHolder = holder;
        oServer = server;

        //Add handler for the internal path and all methods
        AddHandler(WebServer2.INTERNAL_PATH, HttpVerbs.Any, OnRequest);
    }

    public override string Name { get { return "Module for accepting BmConnect session requests"; } }

    /// <summary>
    /// Takes the first non-empty path segment, so "/abc/def" gives "abc" and "/" gives an empty
    /// string.
    /// </summary>
    string GetSessionId(HttpListenerContext context)
    {
        var requestPath = context.RequestPath();
        var array = requestPath.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
        return array.Length > 0 ? array[0] : string.Empty;
    }

    /// <summary>
    /// Returns false only for non-WebSocket requests; every WebSocket request is answered here and
    /// reported to the server once.
    /// </summary>
    async Task<bool> HandleRequest(HttpListenerContext context, CancellationToken ct, bool retry)
    {
        if (!context.Request.IsWebSocketRequest)
            return false;

        // Stays NotFound when no handler matches the path, so unknown paths get a 404 reply.
        HttpStatusCode? response = HttpStatusCode.NotFound;
        var wsContext = new HttpServer.BmWebSocketListenerContext(oServer, context);

        try
        {
            var requestPath = wsContext.RequestPath;
            if (oServer.AuthenticationEnabled)
            {
                var sec = _accountHolder?.Get();

                if (sec != null)
                {
                    wsContext.Account = sec.AccountSettings;
                    // A session account is refused when its Source is not the default value, or
                    // when its path check denies the path.
                    if (sec.Source != default || sec.AccountSettings.CheckPath(requestPath) == AccessResult.Denied)
                    {
                        // Each refusal answers and reports the request itself, then returns early,
                        // which skips the status write at the end.
                        await wsContext.RespondWithForbiddenAsync(ct).ConfigureAwait(false);
                        await oServer.HandleRequestAsync(DateTime.Now, wsContext).ConfigureAwait(false);
                        return true;
                    }
                }
                else
                {
                    // Without a session account, access falls back to the "Public" account, which
                    // must exist and be active.
                    if (
                        !BosMon.UserManagement.AccessManager.GetInstance()
                            .Accounts.TryGetByLoginName<BosMon.UserManagement.IAccountSettings>("Public", out var publicAccount) ||
                        !publicAccount.IsActive)
                    {
                        await wsContext.RespondWithForbiddenAsync(ct).ConfigureAwait(false);
                        await oServer.HandleRequestAsync(DateTime.Now, wsContext).ConfigureAwait(false);
                        return true;
                    }
                    else
                    {
                        if (publicAccount.CheckPath(requestPath) == AccessResult.Denied)
                        {
                            await wsContext.RespondWithForbiddenAsync(ct).ConfigureAwait(false);
                            await oServer.HandleRequestAsync(DateTime.Now, wsContext).ConfigureAwait(false);
                            return true;
                        }

                        wsContext.Account = publicAccount;
                    }
                }
            }

            if (oServer.GetWebSocketHandlers().TryGetValue(requestPath, out var handler))
            {
                // The random key lets the connection sit in Connections only while the handler
                // runs.
                var key = CertificateDates.CreateRandomInt();
                oServer.Connections.TryAdd(key, wsContext);
                try
                {
                    response = await handler.Handler(wsContext, ct)
                                            .ConfigureAwait(false);
                }
                finally
                {
                    // Runs even if the handler throws, so an ended request leaves no Connections
                    // entry.
                    oServer.Connections.TryRemove(key, out var tcv);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure, including one in a handler, becomes a 500 reply and a Fatal log entry.
            response = HttpStatusCode.InternalServerError;
            BosMonLog.WriteException(LogSeverity.Fatal, "EmbeddedServerCore", "BmInternalWebModule.HandleRequest",
                                     e);
        }

        // A null result from the handler means it answered itself, so nothing is written and
        // HandleRequestAsync is not called here.
        if (response != null)
        {
            if (!context.Response.HeadersSent)
            {
                // The body is the enum name as text; for example NotFound gives status 404 and the
                // body "NotFound".
                var bytes = System.Text.Encoding.UTF8.GetBytes(response.ToString());
                context.Response.StatusCode = (int)response.Value;
                context.Response.StatusDescription = response.ToString();
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length, ct).ConfigureAwait(false);
            }

            await oServer.HandleRequestAsync(DateTime.Now, wsContext).ConfigureAwait(false);
        }
        return true;
    }

    bool IsSessionRequest(string path)
    {
        return false;
    }

    Task<bool> OnRequest(HttpListenerContext context, CancellationToken ct)
    {
        return HandleRequest(context, ct, true);
    }
}
