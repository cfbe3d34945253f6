/*
 * Wraps a WebSocketSharp socket for one URL, exposing event subscription, connect, send, ping and
 * close as thin pass-throughs. For URLs starting with a stored prefix it installs
 * server-certificate validation, a client-certificate selector that returns the certificate stored
 * by SetCertificate, and limits protocols to TLS 1.0 through 1.2. Callers add handlers, optionally
 * set credentials or a certificate, then Connect; Dispose closes and releases the socket.
 */
using System;
using System.Net.Security;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using WebSocketSharp;

internal sealed class WebSocketClient : IDisposable
{
    public readonly string Url;
    private X509Chain certificateChain;
    private X509Certificate certificate;
    private bool disposed;
    private WebSocket webSocket;

    public WebSocketClient(string url)
    {
        webSocket = CreateWebSocket(url);
        Url = url;
    }

    public X509Chain GetCertificateChain() 
    {
        return certificateChain;
    }

    public void SetCertificateChain(X509Chain chain) 
    {
        certificateChain = chain;
    }

    public X509Certificate GetCertificate() 
    {
        X509Certificate result = certificate;
        return result;
    }

    /// <summary>
    /// Replaces the whole client-certificate collection with this single certificate; the stored
    /// copy is also what SelectClientCertificate returns during the handshake.
    /// </summary>
    public void SetCertificate(X509Certificate value) 
    {
        certificate = value;
        webSocket.SslConfiguration.ClientCertificates = new X509CertificateCollection(new X509Certificate[1]
        {
            value
        });
    }

    public void AddOnClose(EventHandler<CloseEventArgs> handler) 
    {
        webSocket.OnClose += handler;
    }

    public void RemoveOnClose(EventHandler<CloseEventArgs> handler) 
    {
        webSocket.OnClose -= handler;
    }

    public void AddOnError(EventHandler<ErrorEventArgs> handler) 
    {
        webSocket.OnError += handler;
    }

    public void RemoveOnError(EventHandler<ErrorEventArgs> handler) 
    {
        webSocket.OnError -= handler;
    }

    public void AddOnMessage(EventHandler<MessageEventArgs> handler) 
    {
        webSocket.OnMessage += handler;
    }

    public void RemoveOnMessage(EventHandler<MessageEventArgs> handler) 
    {
        webSocket.OnMessage -= handler;
    }

    /// <summary>
    /// Add handlers before Connect: connecting is asynchronous, so an open event raised meanwhile
    /// reaches only handlers already attached.
    /// </summary>
    public void AddOnOpen(EventHandler handler) 
    {
        webSocket.OnOpen += handler;
    }

    public void RemoveOnOpen(EventHandler handler) 
    {
        webSocket.OnOpen -= handler;
    }

    public void Connect() 
    {
        ConnectSocket(webSocket);
    }

    public void Disconnect() 
    {
        CloseSocket(webSocket);
    }

    public void Ping() 
    {
        var alive = webSocket.Ping();
    }

    public void Send(string data) 
    {
        SendOnSocket(webSocket, data);
    }

    public void Send(byte[] data) 
    {
        SendOnSocket(webSocket, data);
    }

    /// <summary>
    /// Ignores the offered local certificates and acceptable issuers and returns whatever was last
    /// stored, which is null until SetCertificate is called.
    /// </summary>
    private X509Certificate SelectClientCertificate(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers) 
    {
        X509Certificate selected = GetCertificate();
        return selected;
    }

    /// <summary>
    /// ConnectAsync returns before the handshake ends, and the outcome is reported through the
    /// socket's events rather than returned.
    /// </summary>
    private void ConnectSocket(WebSocket socket) 
    {
        socket.ConnectAsync();
    }

    private void CloseSocket(WebSocket socket) 
    {
        socket.Close();
    }

    private void SendOnSocket(WebSocket socket, string data) 
    {
        string text = data;
        socket.Send(text);
    }

    private void SendOnSocket(WebSocket socket, byte[] data) 
    {
        byte[] bytes = data;
        socket.Send(bytes);
    }

    private WebSocket CreateWebSocket(string url) 
    {
        WebSocket socket = new WebSocket(url);
        // Only URLs matching this prefix get these TLS settings; other URLs keep the library's
        // defaults.
        if (url.StartsWith(LiteralStore.ahk(-1923391709))) 
        {
            socket.SslConfiguration.ServerCertificateValidationCallback = BosMon.Utils.Net.BosMonServerCertificateValidation;
            socket.SslConfiguration.ClientCertificateSelectionCallback = SelectClientCertificate;
            socket.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
        }
        return socket;
    }

    /// <summary>
    /// Passes straight to the socket; call it before Connect so the handshake can use the
    /// credentials.
    /// </summary>
    public void SetCredentials(string username, string password, bool preAuth) 
    {
        WebSocketClient client = this;
        WebSocket socket = client.webSocket;
        string user = username;
        string pass = password;
        bool preAuthenticate = preAuth;
        socket.SetCredentials(user, pass, preAuthenticate);
    }

    private void DisposeSocket(WebSocket socket) 
    {
        IDisposable disposable = socket;
        disposable.Dispose();
    }

    public void Dispose()
    {
        Release(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Cleanup runs once: the disposed flag stops a second Dispose from closing or disposing the
    /// socket again, and because the field is nulled, methods that reach the socket afterwards
    /// throw NullReferenceException.
    /// </summary>
    protected void Release(bool disposing) 
    {
        if (!disposed)
        {
            if (disposing)
            {
                Disconnect();
                DisposeSocket(webSocket);
                webSocket = null;
            }
        }
        disposed = true;
    }
}
