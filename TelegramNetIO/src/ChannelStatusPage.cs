/*
 * Serves a listing of configured channels over HTTP, showing only the channels the requesting
 * account may fully access. The constructor fixes the page's absolute paths. RegisterPaths binds
 * each of them on the bridge's main HTTP handler, and UnregisterPaths removes the same set. Each
 * request is routed by its path suffix either to the listing builder or to a Forbidden result.
 */
using System;
using System.Text;
using System.Net;
using System.Threading;
using HttpServer;

internal sealed class ChannelStatusPage : TelegramNetIO.HttpXmlTelegramPage
{
    private TelegramBridge _plugin;

    public ChannelStatusPage(TelegramBridge plugin) : base(StringTable.wa(757342916))
    {
        if (plugin == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        _plugin = plugin;
        // Exactly one path is set here. RegisterPaths and UnregisterPaths both iterate this array,
        // so any path added to it is bound and released together with the others.
        AbsoulutePaths = new string[] { StringTable.wa(757342896) };
    }

    public async override System.Threading.Tasks.Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken cancellation)
    {
        // Only a request path ending in the expected suffix gets the listing; every other path
        // answered by this page returns Forbidden.
        if (context.RequestPath.EndsWith(StringTable.wa(757342938)))
            return await HandleRequestXMLAllAsync(context, cancellation).ConfigureAwait(false);
        else
            return await HandleRequestXMLAllBad(context, cancellation).ConfigureAwait(false);
    }

    private async System.Threading.Tasks.Task<HttpStatusCode> HandleRequestXMLAllAsync(IBosMonHttpListenerContext context, CancellationToken cancellation)
    {
        // A null result from the store is tolerated below and yields a response with only the
        // fixed opening and closing lines.
        ConfigItem[] receivers = _plugin.GetConfigStore().GetItems();

        StringBuilder sb = new StringBuilder(StringTable.wa(757349052));
        sb.AppendLine();
        sb.AppendLine(StringTable.wa(757342794));
        if (receivers != null)
        {
            foreach (ConfigItem item in receivers)
            {
                ConfigurationTemplate receiver = item as ConfigurationTemplate;
                // Items that are not ConfigurationTemplate, requests with no account, and any
                // access result other than NoLimits are skipped silently. A restricted user
                // therefore gets a shorter list rather than an error.
                if (receiver != null && context.Account != null && context.Account.CheckPath(StringTable.wa(757343999) + receiver.GetName() + StringTable.wa(757347579)) == BosMon.UserManagement.AccessResult.NoLimits)
                {
                    sb.AppendLine(StringTable.wa(757342779));
                    // The channel name is inserted with XML special characters escaped.
                    sb.AppendLine(StringTable.wa(757342763) + System.Security.SecurityElement.Escape(receiver.GetName()) + StringTable.wa(757342746));
                    sb.AppendLine(StringTable.wa(757342728));
                }
            }
        }
        // The closing line is appended even when no channel qualified, so an empty listing is
        // still a complete response.
        sb.AppendLine(StringTable.wa(757342969));

        await context.RespondAsync(sb.ToString(), StringTable.wa(757342955), cancellation).ConfigureAwait(false);

        return HttpStatusCode.OK;
    }

    private async System.Threading.Tasks.Task<HttpStatusCode> HandleRequestXMLAllBad(IBosMonHttpListenerContext context, CancellationToken cancellation)
    {
        return HttpStatusCode.Forbidden;
    }

    /// <summary>
    /// The constructor does not register anything, so callers must invoke this to make the page
    /// reachable and call UnregisterPaths later to release it.
    /// </summary>
    public void RegisterPaths()
    {
        foreach (string path in AbsoulutePaths)
            _plugin.GetMainHttpHandler().Add(path, HttpRequestEventHandlerAsync);
    }

    public void UnregisterPaths()
    {
        foreach (string path in AbsoulutePaths)
            _plugin.GetMainHttpHandler().Remove(path);
    }
}
