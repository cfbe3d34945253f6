/*
 * Wraps one TCP connection to a remote device and reports its lifecycle and incoming data through
 * three events. BeginConnect opens the socket, raises ConnectionEstablished and then keeps one
 * read pending at a time, passing each chunk to DataReceived until the peer closes or an error
 * occurs. A failure in a connect, a read or an asynchronous write goes through HandleDisconnect,
 * which shuts down the stream and client, sets the state to DISCONNECTED and raises
 * ConnectionLost. The byte counters are shared with callback threads and are only changed through
 * Interlocked.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BmConnect;
using TelegramNetIO;

sealed class DeviceConnection
{
    public readonly uint ConnectionId;
    public readonly IPAddress RemoteAddress;
    private ConnectionStates state;
    private bool authenticated;
    private EventHandler<DataReceivedEventArgs> DataReceived;
    private EventHandler<ConnectionEventArgs> ConnectionEstablished;
    private EventHandler<ConnectionEventArgs> ConnectionLost;
    private TcpClient client;
    private Stream stream;

    private int bytesReceived;
    private int bytesSent;

    public DeviceConnection(uint id, IPAddress address)
    {
        // Each event starts with an empty handler, so it never becomes null, even after every real
        // subscriber is removed.
        this.DataReceived += delegate { };
        this.ConnectionEstablished += delegate { };
        this.ConnectionLost += delegate { };

        this.ConnectionId = id;
        this.RemoteAddress = address;
    }

    public ConnectionStates GetState() => state;

    protected void SetState(ConnectionStates StateToSet) => state = StateToSet;

    public bool GetIsConnected() => authenticated;

    protected void SetIsConnected(bool AuthenticatedToSet) => authenticated = AuthenticatedToSet;

    public void AddDataReceived(EventHandler<DataReceivedEventArgs> handler) => DataReceived += handler;

    public void RemoveDataReceived(EventHandler<DataReceivedEventArgs> handler) => DataReceived -= handler;

    public void AddConnected(EventHandler<ConnectionEventArgs> handler) => ConnectionEstablished += handler;

    public void RemoveConnected(EventHandler<ConnectionEventArgs> handler) => ConnectionEstablished -= handler;

    public void AddDisconnected(EventHandler<ConnectionEventArgs> handler) => ConnectionLost += handler;

    public void RemoveDisconnected(EventHandler<ConnectionEventArgs> handler) => ConnectionLost -= handler;

    /// <summary>
    /// Closes only the stream and leaves the state, the client and the ConnectionLost event
    /// untouched.
    /// </summary>
    public void CloseStream() => HandleDisconnect(false);

    public int GetBytesReceived() => bytesReceived;

    public int GetBytesSent() => bytesSent;

    public IPEndPoint GetLocalEndPoint()
    {
        return client?.Client != null
            ? client.Client.LocalEndPoint as IPEndPoint
            : null;
    }

    public IPEndPoint GetRemoteEndPoint()
    {
        return client?.Client != null
            ? client.Client.RemoteEndPoint as IPEndPoint
            : null;
    }

    /// <summary>
    /// Unlike BeginConnect, this reuses an existing client and does not update the state, raise
    /// ConnectionEstablished or start the receive loop. Because it is async void, its errors reach
    /// callers only through ConnectionLost.
    /// </summary>
    public async void ConnectAsync(IPEndPoint remoteEndPoint)
    {
        try
        {
            client = client ?? new TcpClient();

            await client.ConnectAsync(remoteEndPoint.Address, remoteEndPoint.Port).ConfigureAwait(false);

            stream = client.GetStream();
        }
        catch (Exception ex)
        {
            HandleDisconnect(true, ex);
        }
    }

    public void BeginWrite(byte[] data)
    {
        // The stream is captured locally so the completion callback ends the write on the same
        // stream, even if a disconnect clears the field in the meantime.
        Stream writeStream = stream;
        writeStream.BeginWrite(data, 0, data.Length, delegate (IAsyncResult ar)
        {
            try
            {
                writeStream.EndWrite(ar);
                // The write is counted only after it completes. Interlocked is used because
                // completions run on threads other than those reading the counter.
                Interlocked.Add(ref bytesSent, data.Length);
            }
            catch (Exception ex)
            {
                HandleDisconnect(true, ex);
            }
        }, null);
    }

    public async void WriteAsync(byte[] data)
    {
        try
        {
            await stream.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
            Interlocked.Add(ref bytesSent, data.Length);
        }
        catch (Exception ex)
        {
            HandleDisconnect(true, ex);
        }
    }

    /// <summary>
    /// This is the synchronous path, so exceptions go to the caller instead of triggering
    /// HandleDisconnect.
    /// </summary>
    public void Write(byte[] data)
    {
        stream.Write(data, 0, data.Length);
        Interlocked.Add(ref bytesSent, data.Length);
    }

    public void BeginConnect(IPEndPoint ipEndPoint)
    {
        client = new TcpClient();

        SetState(ConnectionStates.CONNECTING);

        client.BeginConnect(ipEndPoint.Address, ipEndPoint.Port, delegate (IAsyncResult ar)
        {
            try
            {
                client.EndConnect(ar);

                stream = client.GetStream();

                SetState(ConnectionStates.CONNECTED);

                ConnectionEstablished?.Invoke(this, new ConnectionEventArgs(this));

                // One 8192-byte buffer is reused for every read and is passed along as the async
                // state. The next read starts only after DataReceived returns, so a handler that
                // needs the data after that must copy it.
                byte[] recvBuffer = new byte[8192];
                stream.BeginRead(recvBuffer, 0, recvBuffer.Length, OnReceive, recvBuffer);
            }
            catch (Exception ex)
            {
                HandleDisconnect(true, ex);
            }
        }, null);
    }

    private void OnReceive(IAsyncResult ar)
    {
        try
        {
            int recvBytes = stream.EndRead(ar);

            // A read that returns zero bytes means the remote side closed the connection.
            if (recvBytes == 0)
            {
                HandleDisconnect(true);
                return;
            }

            if (recvBytes > 0)
            {
                Interlocked.Add(ref bytesReceived, recvBytes);

                byte[] recvBuffer = (byte[])ar.AsyncState;

                DataReceived?.Invoke(this, new DataReceivedEventArgs(this, recvBuffer, 0, recvBytes));

                stream.BeginRead(recvBuffer, 0, recvBuffer.Length, OnReceive, recvBuffer);
            }
        }
        catch (Exception ex)
        {
            HandleDisconnect(true, ex);
        }
    }

    private void HandleDisconnect(bool close, Exception ex = null)
    {
        if (close)
        {
            stream?.Close();
            client?.Close();
            stream = null;
            client = null;
            // The state is set before ConnectionLost fires, so handlers see DISCONNECTED, but the
            // connected flag is cleared only after they return.
            SetState(ConnectionStates.DISCONNECTED);
            ConnectionLost?.Invoke(this, new ConnectionEventArgs(this));
            SetIsConnected(false);
        }
        else
        {
            stream?.Close();
        }
    }
}
