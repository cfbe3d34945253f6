/*
 * Carries several child WebSocket controllers over one parent WebSocket. Each parent message is
 * parsed as a JSON command with a channel id, and it either opens a child channel, closes one, or
 * forwards its data payload to the child registered under that id. Children are kept in a
 * dictionary keyed by channel id, and every access goes through lock-on-the-dictionary helpers,
 * because child close events run alongside message processing. A child is removed from the map
 * before its close notification runs, so the OnClose handler does not notify an entry a second
 * time once another path has removed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Log;
using BosMon.UserManagement;
using BosMon.Utils;
using HttpPages.Handlers;
using HttpServer;
using Unosquare.Net;

internal sealed class WebSocketChannelHandler : BosMonWsControllerBase
{
    /// <summary>
    /// Maps each channel id to its child controller. The dictionary instance is also the lock
    /// object for the helpers below, and it is only touched through them.
    /// </summary>
    private Dictionary<int, BosMonWsControllerBase> _childWebSockets = new Dictionary<int, BosMonWsControllerBase>();

    private static void AddLocked<TKey, TVal>(Dictionary<TKey, TVal> dictionary, TKey key, TVal value)
    {
        lock (dictionary)
        {
            dictionary.Add(key, value);
        }
    }

    private static bool RemoveLocked<TKey, TVal>(Dictionary<TKey, TVal> dictionary, TKey key)
    {
        lock (dictionary)
        {
            return dictionary.Remove(key);
        }
    }

    /// <summary>
    /// Removes the entry only if the key still maps to this exact instance (reference equality). A
    /// late OnClose from an earlier child therefore cannot evict a newer child that reuses the same
    /// channel id.
    /// </summary>
    private static bool RemoveLocked<TKey, TVal>(Dictionary<TKey, TVal> dictionary, TKey key, TVal value) where TVal : class
    {
        lock (dictionary)
        {
            TVal existing;
            if (dictionary.TryGetValue(key, out existing) && existing == value)
            {
                return dictionary.Remove(key);
            }
            return false;
        }
    }

    private static bool ContainsKeyLocked<TKey, TVal>(Dictionary<TKey, TVal> dictionary, TKey key)
    {
        lock (dictionary)
        {
            return dictionary.ContainsKey(key);
        }
    }

    private static bool TryGetValueLocked<TKey, TVal>(Dictionary<TKey, TVal> dictionary, TKey key, out TVal value)
    {
        lock (dictionary)
        {
            return dictionary.TryGetValue(key, out value);
        }
    }

    /// <summary>
    /// Copies and clears under one lock. OnClose handlers fired by the closes that follow then find
    /// nothing to remove and skip their own WebsocketClosedAsync call.
    /// </summary>
    private static TVal[] TakeAllLocked<TKey, TVal>(Dictionary<TKey, TVal> dictionary)
    {
        lock (dictionary)
        {
            TVal[] values = dictionary.Values.ToArray();
            dictionary.Clear();
            return values;
        }
    }

    /// <summary>
    /// Closing and notifying are guarded separately for each socket. A failure in either step is
    /// logged and the loop carries on with the remaining sockets.
    /// </summary>
    private static async Task CloseAllAsync(IEnumerable<BosMonWsControllerBase> sockets, CancellationToken token)
    {
        foreach (var ws in sockets)
        {
            try
            {
                await ws.WebSocketContext.WebSocket.CloseAsync(CloseStatusCode.Normal, null, token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, "WebSocket", "Failed closing child WebSocket", ex);
            }
            try
            {
                await ws.WebsocketClosedAsync(token).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, "WebSocket", "Failed closing child WebSocket", ex);
            }
        }
    }

    /// <summary>
    /// A null account returns true. Otherwise only AccessResult.Granted passes.
    /// </summary>
    private static bool HasPathAccess(IAccountSettings account, string path)
    {
        if (account == null)
        {
            return true;
        }
        return account.CheckPath(path) == AccessResult.Granted;
    }

    private void RegisterChildWebSocket(int channelId, BosMonWsControllerBase controller)
    {
        AddLocked(_childWebSockets, channelId, controller);
        // The value-matching RemoveLocked lets only the handler call that still finds this very
        // controller in the map run WebsocketClosedAsync.
        controller.WebSocketContext.WebSocket.OnClose += async (s, e) =>
        {
            //while child websocket listener is running but websocket already closed OnClose event is called again
            if (RemoveLocked(_childWebSockets, channelId, controller))
            {
                try
                {
                    await controller.WebsocketClosedAsync(CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteException(LogSeverity.Error, "WebSocket", "Unable to close child WebSocket", ex);
                }
            }
        };
    }

    private async Task RunChildWebSocketAsync(int channelId, IBosMonWebSocketListenerContext listenerContext, Func<BosMonWsControllerBase> controllerFactory, CancellationToken token)
    {
        // The socket is accepted before the controller is built. If the factory, registration or
        // open step throws, the catch still has this socket to close.
        IBosMonWebSocket childBosMonWebSocketAccepted = await listenerContext.AcceptWebSocketAsync().ConfigureAwait(false);

        try
        {
            // The factory is invoked only after the accept has completed, so it builds the
            // controller on top of the accepted socket rather than a pending one.
            var childbosMonWebSocketControllerBase = controllerFactory.Invoke();
            RegisterChildWebSocket(channelId, childbosMonWebSocketControllerBase);
            await childbosMonWebSocketControllerBase.WebsocketOpenedAsync(token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, "WebSocket", "Unable to open child WebSocket", ex);
            await childBosMonWebSocketAccepted.CloseAsync(CloseStatusCode.Normal, null, token).ConfigureAwait(false);
        }
    }

    private static CommandMessage DeserializeJson(string json)
    {
        try
        {
            return SimpleJson.DeserializeObject<CommandMessage>(json);
        }
        catch (Exception jex)
        {
            BosMonLog.WriteLine(LogSeverity.Warning, "WebSocket", "Failed parsing json: ", EmbeddedStringTable.GetString(303055196) + jex.Message);
            // Returning null instead of throwing makes ProcessCommandAsync answer with its generic
            // failure message.
            return null;
        }
    }

    /// <summary>
    /// The message fields are cmd, chan and data. A non-null cmd selects a channel command, a null
    /// cmd with non-null data forwards data to a child, and any other shape gets an error reply on
    /// the parent socket.
    /// </summary>
    private async Task ProcessCommandAsync(string data, CancellationToken token)
    {
        var cmd = DeserializeJson(data);
        if (cmd != null)
        {
            if(cmd.cmd != null)
            {
                // This command opens a channel. It is refused when the channel id is already
                // registered; otherwise data must be a string path.
                if (cmd.cmd == EmbeddedStringTable.GetString(303055708))
                {
                    if (ContainsKeyLocked(_childWebSockets, cmd.chan))
                    {
                        await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format(EmbeddedStringTable.GetString(303055527), cmd.chan), token).ConfigureAwait(false);
                    }
                    else
                    {
                        var url = cmd.data as string;
                        Uri uri;
                        if (url != null && Uri.TryCreate((WebSocketContext.Request.IsSecureConnection ? "wss" : "ws") + "://" + WebSocketContext.Request.UserHostName + url, UriKind.Absolute, out uri))
                        {
                            if(!HasPathAccess(HttpContext.Account, uri.LocalPath.ToLowerInvariant()))
                            {
                                await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("No read or write access for ChildWebSocket with Id {0}", cmd.chan), token).ConfigureAwait(false);
                            }
                            else
                            {
                                BosMonWebSocketRequestEventHandlerAsync handler;
                                object state;
                                ControllerRouter factory = null;
                                // The lookup uses the same lowercased path as the access check.
                                // Only registrations whose state is a ControllerRouter can back a
                                // child.
                                if (WebSocketContext.WebServer.TryGetWebSocketHandler(uri.LocalPath.ToLowerInvariant(), out handler, out state))
                                {
                                    factory = state as ControllerRouter;
                                }
                                if (factory != null)
                                {
                                    // The session carries the channel id, the absolute uri and the
                                    // parent context, and it inherits the parent's account.
                                    var session = new WebSocketRequestContext(cmd.chan, uri, WebSocketContext);
                                    session.Account = HttpContext.Account;
                                    // Awaiting here means the next parent command is handled only
                                    // after the child has been accepted and opened.
                                    await RunChildWebSocketAsync(cmd.chan, session, () => factory.CreateController(session), token).ConfigureAwait(false);
                                }
                                else
                                {
                                    await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("No handler found for ChildWebSocket with Id {0}", cmd.chan), token).ConfigureAwait(false);
                                }
                            }
                        }
                        else
                        {
                            await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("Invalid url for ChildWebSocket with Id {0}", cmd.chan), token).ConfigureAwait(false);
                        }
                    }
                }
                else if (cmd.cmd == "CloseChildWebSocket")
                {
                    BosMonWsControllerBase childWs;
                    if(TryGetValueLocked(_childWebSockets, cmd.chan, out childWs))
                    {
                        // Removing first makes the child's OnClose handler find no matching entry,
                        // so it does not call WebsocketClosedAsync again.
                        RemoveLocked(_childWebSockets, cmd.chan);
                        // The finally block runs WebsocketClosedAsync even if CloseAsync throws;
                        // that exception then leaves this method.
                        try
                        {
                            await childWs.WebSocketContext.WebSocket.CloseAsync(CloseStatusCode.Normal, null, token).ConfigureAwait(false);
                        }
                        finally
                        {
                            await childWs.WebsocketClosedAsync(token);
                        }
                    }
                    else
                    {
                        await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("No opened ChildWebSocket with Id {0} found!", cmd.chan), token).ConfigureAwait(false);
                    }
                }
                else
                {
                    await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("Invalid command '{0}'", cmd.chan), token).ConfigureAwait(false);
                }
            }
            else if(cmd.data != null)
            {
                BosMonWsControllerBase childWs;
                if(TryGetValueLocked(_childWebSockets, cmd.chan, out childWs))
                {
                    // The payload is serialized back to JSON and delivered as an ordinary message
                    // to the child controller.
                    await childWs.WebsocketMessageReceivedAsync(SimpleJson.SerializeObject(cmd.data), token);
                }
                else
                {
                    await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format(EmbeddedStringTable.GetString(303055358), cmd.chan), token).ConfigureAwait(false);
                }
            }
            else
            {
                await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("Invalid command '{0}'", cmd.chan), token).ConfigureAwait(false);
            }
        }
        else
        {
            await WebSocketContext.WebSocket.SendWebSocketAsync(string.Format("Unable to process command"), token).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Only forwards to the base class; channels are created later, on demand, by parent commands.
    /// </summary>
    public override Task WebsocketOpenedAsync(CancellationToken ct)
    {
        return base.WebsocketOpenedAsync(ct);
    }

    public override async Task WebsocketClosedAsync(CancellationToken ct)
    {
        // Closing the parent tears down every child still registered, with the map emptied first.
        await CloseAllAsync(TakeAllLocked(_childWebSockets), ct).ConfigureAwait(false);
    }

    public override async Task WebsocketMessageReceivedAsync(string json, CancellationToken ct)
    {
        // Each parent text message is treated as one command.
        await ProcessCommandAsync(json, ct).ConfigureAwait(false);
    }
}
