/*
 * Wraps a shared underlying socket as one channel identified by an integer id. Each outgoing text
 * is sent through that socket with the id and ">" in front. Closing happens only once: an atomic
 * flag flips from 1 to 0, then a close notice carrying the id is sent and OnClose is raised. Any
 * send or ping after that throws. The error, message and open events accept subscribers but do not
 * keep them. CommandMessage holds a channel number, a command name and a payload.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using HttpServer;
using Unosquare.Net;

internal sealed class ManagedWebSocket : IBosMonWebSocket
{
    public IBosMonWebSocket Socket;
    public int Id;
    /// <summary>
    /// Kept as an int rather than a bool so Interlocked and Volatile can work on it; 1 means open
    /// and 0 means closed.
    /// </summary>
    private int m_IsOpen = 1;

    public ManagedWebSocket(int id, IBosMonWebSocket socket)
    {
        Id = id;
        Socket = socket;
    }

    public bool IsOpen { get { return Volatile.Read(ref m_IsOpen) == 1; } }

    public event EventHandler<CloseEventArgs> OnClose;

    public event EventHandler<ConnectionFailureEventArgs> OnError
    {
        add { }
        remove { }
    }

    public event EventHandler<MessageEventArgs> OnMessage
    {
        add { }
        remove { }
    }

    public event EventHandler OnOpen
    {
        add { }
        remove { }
    }

    public async Task SendWebSocketAsync(string aMessage, CancellationToken token)
    {
        if (!IsOpen)
            throw new BosMonIOException(EmbeddedStringTable.GetString(303056198));

        // With Id 5 and aMessage "hi", the underlying socket receives "5>hi".
        await Socket.SendWebSocketAsync(string.Format("{0}>{1}", Id, aMessage), token);
    }

    public async Task<bool> SendWebSocketPingAsync(CancellationToken token)
    {
        if (!IsOpen)
            throw new BosMonIOException(EmbeddedStringTable.GetString(303056198));

        // Nothing reaches the underlying socket; the result only reflects that the channel is
        // still open.
        return true;
    }

    public async Task CloseAsync(CloseStatusCode justCode = CloseStatusCode.Normal, string justReason = null, CancellationToken token = default(CancellationToken))
    {
        // Only the caller that sees 1 here goes on to send the notice and raise OnClose, so
        // concurrent or repeated closes send nothing further.
        if (Interlocked.Exchange(ref m_IsOpen, 0) != 0)
        {
            await Socket.SendWebSocketAsync(string.Format("!{0} 1000 Закрытие соединения.", Id), token);
            RaiseClose(justCode, justReason);
        }
    }

    public void RaiseClose(CloseStatusCode aCode, string aReason)
    {
        // Copying to a local keeps the null check and the call on the same delegate, even if a
        // handler unsubscribes in between.
        var handler = OnClose;
        handler?.Invoke(this, new CloseEventArgs((ushort)aCode, aReason));
    }
}

internal sealed class CommandMessage
{
    private int m_Chan;
    private object m_Data;
    private string m_Cmd;

    public int chan { get { return m_Chan; } set { m_Chan = value; } }
    public object    data { get { return m_Data; } set { m_Data = value; } }
    public string     cmd { get { return m_Cmd; } set { m_Cmd = value; } }
}
