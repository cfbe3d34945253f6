/*
 * Holds web sessions in an in-memory dictionary keyed by session id, and wraps one WebSocket
 * connection behind the program's socket interface. SessionStore takes a lock on that dictionary
 * for each read and change of it, and a lookup through the indexer also stamps the session's
 * Accessed time. WebSocketHandler passes sends, pings and event subscriptions to the wrapped
 * WebSocket. Its close path shuts the socket before closing the HTTP response the socket came
 * from.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Unosquare.Net;

class SessionStore : SessionStoreBase
{
    readonly IDictionary<string, HttpServer.Session.IHttpSession> sessions;
    public SessionStore()
    {
        this.sessions = new System.Collections.Generic.Dictionary<string, HttpServer.Session.IHttpSession>();
    }
    /// <summary>
    /// An unknown key gives null rather than an exception, and a hit sets Accessed to the local
    /// time, so each lookup counts as activity on the session.
    /// </summary>
    public override HttpServer.Session.IHttpSession this[string key]
    {
        get
        {
            lock(this.sessions)
            {
                if(!this.sessions.ContainsKey(key))
                {
                    return null;
                }
                this.sessions[key].Accessed = DateTime.Now;
                return this.sessions[key];
            }
        }
    }
    public override HttpServer.Session.IHttpSession Create()
    {
        return this.Create(Guid.NewGuid().ToString());
    }
    public override HttpServer.Session.IHttpSession Create(string sessionId)
    {
        string text = sessionId;
        // A null or empty id is replaced with a new GUID string, so the store never gets an empty
        // key through this path.
        if(string.IsNullOrEmpty(text))
        {
            text = Guid.NewGuid().ToString();
        }
        HttpServer.Session.IHttpSession httpSession = new HttpServer.WebSession(text);
        lock(this.sessions)
        {
            // Dictionary.Add throws if the id is already stored, whereas AddSession overwrites.
            this.sessions.Add(text, httpSession);
        }
        return httpSession;
    }
    public override void Remove(string sessionId)
    {
        HttpServer.Session.IHttpSession httpSession;
        lock(this.sessions)
        {
            if(!this.sessions.ContainsKey(sessionId))
            {
                return;
            }
            httpSession = this.sessions[sessionId];
            this.sessions.Remove(sessionId);
        }
        // Clear runs after the lock is released, so clearing the session's contents does not hold
        // up other store calls; the session is no longer reachable through the store by then.
        httpSession.Clear();
    }
    /// <summary>
    /// Inserts the session, or replaces any session already stored under the same SessionId.
    /// </summary>
    public void AddSession(HttpServer.Session.IHttpSession session)
    {
        lock(this.sessions)
        {
            if(!this.sessions.ContainsKey(session.SessionId))
            {
                this.sessions.Add(session.SessionId, session);
                return;
            }
            this.sessions[session.SessionId] = session;
        }
    }
}
class WebSocketHandler : HttpServer.IBosMonWebSocket
{
    public readonly WebSocketContext Context;
    HttpListenerContext listenerContext;
    public WebSocketHandler(HttpListenerContext context, WebSocketContext websocketcontext)
    {
        this.listenerContext = context;
        this.Context = websocketcontext;
    }
    public async Task SendWebSocketAsync(string message, CancellationToken cancellationToken)
    {
        // The string is encoded as UTF-8 and sent with the text opcode.
        byte[] buffer = Encoding.UTF8.GetBytes(message);
        await this.Context.WebSocket.SendAsync(buffer, Opcode.Text, cancellationToken).ConfigureAwait(false);
    }
    public bool IsOpen => this.Context.WebSocket.IsOpen;
    public async Task<bool> SendWebSocketPingAsync(CancellationToken cancellationToken)
    {
        return await this.Context.WebSocket.PingAsync().ConfigureAwait(false);
    }
    public async Task CloseAsync(CloseStatusCode closeStatusCode = CloseStatusCode.Normal, string reason = null, CancellationToken cancellationToken = default(CancellationToken))
    {
        // The socket close is awaited first; if it throws, the listener response below is not
        // closed.
        await this.Context.WebSocket.CloseAsync(closeStatusCode, reason, cancellationToken).ConfigureAwait(false);
        this.listenerContext.Response.Close();
    }
    /// <summary>
    /// Add and remove go straight to the underlying socket's event, so the handler keeps no
    /// subscriber list of its own.
    /// </summary>
    public event EventHandler<Unosquare.Net.CloseEventArgs> OnClose
    {
        add {
            this.Context.WebSocket.OnClose += value;
        }
        remove {
            this.Context.WebSocket.OnClose -= value;
        }
    }
    public event EventHandler<Unosquare.Net.ConnectionFailureEventArgs> OnError
    {
        add {
            this.Context.WebSocket.OnError += value;
        }
        remove {
            this.Context.WebSocket.OnError -= value;
        }
    }
    public event EventHandler<Unosquare.Net.MessageEventArgs> OnMessage
    {
        add {
            this.Context.WebSocket.OnMessage += value;
        }
        remove {
            this.Context.WebSocket.OnMessage -= value;
        }
    }
    public event EventHandler OnOpen
    {
        add {
            this.Context.WebSocket.OnOpen += value;
        }
        remove {
            this.Context.WebSocket.OnOpen -= value;
        }
    }
}
