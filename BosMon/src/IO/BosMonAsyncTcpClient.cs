using BosMon.Exceptions;
using BosMon.Log;
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BosMon.IO
{
    /// <summary>
    /// Represents a Transmission Control Protocol (TCP) client.
    /// </summary>
    /// <remarks>
    /// <para> The class implements asynchronous methods entirely
    /// with Task-based Asynchronous Pattern (TAP).</para>
    /// <para> Incoming data is read continuously in the background.
    /// Just register DataReceivedEvent handler to get new data as it comes.
    /// Since reading is done in realtime, the client knows immediately
    /// when the connection has been lost.</para>
    /// </remarks>
    public class BosMonAsyncTcpClient : IDisposable
    {
        /// <summary>
        /// Occurs when the state of the TCP connection changes.
        /// </summary>
        public event ConnectionChangedEventHandler ConnectionChangedEvent;
        /// <summary>
        /// Occurs when data has been received from the TCP server.
        /// </summary>
        public event DataReceivedEventHandler DataReceivedEvent;
        /// <summary>
        /// Occurs when data has been sent to the TCP server.
        /// </summary>
        public event DataSentEventHandler DataSentEvent;
        /// <summary>
        /// Occurs when error has been received from the TCP client.
        /// </summary>
        public event ErrorEventHandler ErrorEvent;

        /// <summary>
        /// Validate TCP (and UDP) ports.
        /// </summary>
        /// <param name="port">Port number.</param>
        /// <returns> True if port number is valid, false otherwise. </returns>
        private bool ValidateTcpPort(int port)
        {
            // Accepts 1 to 65535. Port 0 and negative values are rejected.
            if (port <= 0 || port > 65535)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Leaves the hostname null and the port 0. Open throws until Hostname is set.
        /// </summary>
        public BosMonAsyncTcpClient()
        {

        }

        public BosMonAsyncTcpClient(string hostname, int port)
        {
            if (!ValidateTcpPort(port))
                throw new BosMonArgumentException();
            m_port = port;
            m_hostname = hostname ?? throw new BosMonArgumentNullException();
        }

        /// <summary>
        /// Each Open creates one Session. Worker code compares its own Session with m_session by
        /// reference. This keeps a run that was stopped and then replaced by a newer Open from
        /// changing the newer run's state, client or stream.
        /// </summary>
        private sealed class Session
        {
            /// <summary>
            /// Cancels the session
            /// </summary>
            public readonly CancellationTokenSource Cts = new CancellationTokenSource();
            /// <summary>
            /// True if stop is in progress
            /// </summary>
            public bool Stopping;
        }

        private string m_hostname;
        private int m_port;
        private readonly object m_sync = new object();
        private TcpClient m_tcpClient;
        private NetworkStream m_stream;
        private TcpConnectionStates m_connectionState = TcpConnectionStates.Disconnected;
        private Session m_session;
        private readonly SemaphoreSlim m_sendLock = new SemaphoreSlim(1, 1);
        private bool m_reconnectRequested;
        private bool m_disposed;
        /// <summary>
        /// On .NET Framework, Encoding.Default is the system's ANSI code page. Received and sent
        /// text therefore depends on machine settings unless Encoding is set.
        /// </summary>
        private Encoding m_encoding = Encoding.Default;
        /// <summary>
        /// Holds only the most recent received chunk. m_readSize is its valid length and is 0
        /// before any data arrives.
        /// </summary>
        private byte[] m_readBuffer = new byte[4096];
        private volatile int m_autoReconnectDelay;
        private LingerOption m_lingerState;
        private int m_receiveTimeout;
        private int m_sendTimeout;
        private bool m_noDelay;
        private int m_readSize;


        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                lock (m_sync)
                {
                    return m_encoding;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new BosMonArgumentNullException();
                }
                lock (m_sync)
                {
                    m_encoding = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of time to wait before closing the connection.
        /// </summary>
        public LingerOption LingerState
        {
            get
            {
                lock (m_sync)
                {
                    return m_lingerState;
                }
            }
            set
            {
                lock (m_sync)
                {
                    m_lingerState = value;
                    // A null value is stored but not applied, so the live client keeps its current
                    // linger setting.
                    if (value != null) ApplyOptionNoThrowLocked(c => c.LingerState = value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of time a TcpClient will wait to receive data
        /// once a read operation is initiated.
        /// </summary>
        public Int32 ReceiveTimeout
        {
            get
            {
                lock (m_sync)
                {
                    return m_receiveTimeout;
                }
            }
            set
            {
                lock (m_sync)
                {
                    m_receiveTimeout = value;
                    // Takes effect on the live client at once, and on every later client through
                    // CreateClient.
                    ApplyOptionNoThrowLocked(c => c.ReceiveTimeout = value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of time a TcpClient will wait for a send operation to complete successfully.
        /// </summary>
        public Int32 SendTimeout
        {
            get
            {
                lock (m_sync)
                {
                    return m_sendTimeout;
                }
            }
            set
            {
                lock (m_sync)
                {
                    m_sendTimeout = value;
                    ApplyOptionNoThrowLocked(c => c.SendTimeout = value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a System.Boolean value that specifies whether the
        /// System.Net.Sockets.TcpClient is using the Nagle
        /// algorithm.
        /// </summary>
        public bool NoDelay
        {
            get
            {
                lock (m_sync)
                {
                    return m_noDelay;
                }
            }
            set
            {
                lock (m_sync)
                {
                    m_noDelay = value;
                    ApplyOptionNoThrowLocked(c => c.NoDelay = value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the host name or IP address of the TCP server.
        /// </summary>
        /// <exception cref="BosMonArgumentNullException">value is null.</exception>
        public string Hostname
        {
            get
            {
                lock (m_sync)
                {
                    return m_hostname;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new BosMonArgumentNullException();
                }
                lock (m_sync)
                {
                    m_hostname = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the port number of the TCP server.
        /// </summary>
        public int Port
        {
            get
            {
                lock (m_sync)
                {
                    return m_port;
                }
            }
            set
            {
                if (!ValidateTcpPort(value))
                {
                    throw new BosMonArgumentException();
                }
                lock (m_sync)
                {
                    m_port = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the delay before connection is reopened, if connection is lost.
        /// Default value is 0; a value of 0 or less means the connection is not reopened.
        /// </summary>
        public int AutoReconnectDelay
        {
            get
            {
                return m_autoReconnectDelay;
            }
            set
            {
                m_autoReconnectDelay = value;
            }
        }

        /// <summary>
        /// Start new TCP connection.
        /// </summary>
        public void Open()
        {
            Session session;
            lock (m_sync)
            {
                ThrowIfDisposedLocked();
                // A session that is stopping does not block Open. The new session replaces it, and
                // the old run then leaves the shared state alone.
                if (m_session != null && !m_session.Stopping)
                {
                    throw new BosMonIOException("already connected");
                }
                if (m_hostname == null)
                {
                    throw new BosMonIOException("no hostname configured");
                }

                session = new Session();

                m_session = session;
                m_reconnectRequested = false;
            }
            // Returns before connecting. Connect failures reach the caller only through ErrorEvent
            // and ConnectionChangedEvent.
            Task.Run(() => RunAsync(session));
        }

        /// <summary>
        /// Close connection gracefully.
        /// </summary>
        public void Close()
        {
            Session session;
            bool changed;
            lock (m_sync)
            {
                if (m_disposed)
                    return;

                session = m_session;
                if (session == null || session.Stopping)
                    return;

                // Stopping makes ChangeState drop every state except Disconnecting. After Close,
                // the worker can no longer report Connecting or Connected. From this point Open
                // may start a new session.
                session.Stopping = true;
                // Avoids raising Disconnecting twice when the worker has already reported it.
                changed = (m_connectionState != TcpConnectionStates.Disconnecting);
                m_connectionState = TcpConnectionStates.Disconnecting;
            }
            // this notification must not be given while holding lock

            if (changed)
            {
                ConnectionChanged(TcpConnectionStates.Disconnecting);
            }

            try
            {
                // Cancelling triggers the token registration in RunConnectionAsync, which closes
                // the client and aborts a pending connect or read.
                session.Cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // Session completed and disposed Cts in the gap between the snapshot
                // above and this cancel; nothing to do.
            }
        }

        /// <summary>
        /// Force connection to be reopened.
        /// </summary>
        public void Reconnect()
        {
            TcpClient client;
            lock (m_sync)
            {
                ThrowIfDisposedLocked();
                client = m_tcpClient;
                if (client != null)
                {
                    // The flag marks the coming read failure as requested, so it is not reported
                    // as an error. It is set only while a client exists. After the close, the
                    // session reopens only if AutoReconnectDelay is above 0; otherwise the run
                    // loop ends and the state becomes Disconnected.
                    m_reconnectRequested = true;
                }
            }
            CloseClientNoThrow(client);
        }

        /// <summary>
        /// Sends data asynchronously to a connected Socket.
        /// </summary>
        /// <param name="buffer">An array of type Byte that contains the data to be sent.</param>
        /// <param name="offset">The zero-based position in buffer at which to
        /// begin sending data.</param>
        /// <param name="size">The number of bytes to send.</param>
        /// <exception cref="BosMonArgumentNullException">buffer is null.</exception>
        /// <exception cref="BosMonArgumentException">offset or size is less than 0
        /// or greater than size of buffer.</exception>
        /// <exception cref="BosMonIOException">Not connected to the host.</exception>
        public void Send(byte[] buffer, int offset, int size)
        {
            if (buffer == null)
                throw new BosMonArgumentNullException();

            if (offset < 0 ||
              size < 0 ||
              offset + size > buffer.Length)
            {
                throw new BosMonArgumentException();
            }

            NetworkStream stream;
            TcpClient client;
            lock (m_sync)
            {
                ThrowIfDisposedLocked();
                if (m_connectionState != TcpConnectionStates.Connected ||
                    m_stream == null)
                {
                    throw new BosMonIOException("not connected");
                }
                // Stream and client are taken together under the lock, so the write and any close
                // on failure apply to the same connection.
                stream = m_stream;
                client = m_tcpClient;
            }

            // The wait starts here on the calling thread rather than inside Task.Run. Each send
            // therefore joins the lock queue at Send time, not whenever the thread pool runs it.
            // SendCoreAsync releases the lock exactly once, whether the write succeeds or fails.
            var sendLock = m_sendLock.WaitAsync();
            // Returns before the write runs, and failures reach the caller only through
            // ErrorEvent. The buffer is passed on without a copy, so changing it before the write
            // runs changes what is sent.
            Task.Run(() => SendCoreAsync(sendLock, stream, client, buffer, offset, size));
        }

        /// <summary>
        /// Sends data asynchronously to a connected Socket.
        /// </summary>
        /// <param name="buffer">Data to send.</param>
        /// <exception cref="BosMonArgumentNullException">buffer is null.</exception>
        /// <exception cref="BosMonIOException">Not connected to the host.</exception>
        public void Send(byte[] buffer)
        {
            if (buffer == null)
                throw new BosMonArgumentNullException();

            Send(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Sends data asynchronously to a connected Socket.
        /// </summary>
        /// <param name="data">Data to send.</param>
        /// <exception cref="BosMonArgumentNullException">data is null.</exception>
        /// <exception cref="BosMonIOException">Not connected to the host.</exception>
        public void Send(string data)
        {
            if (data == null)
                throw new BosMonArgumentNullException();

            Send(Encoding.GetBytes(data));
        }

        /// <summary>
        /// Reads all immediately available bytes, based on the encoding in use.
        /// </summary>
        /// <returns>All text of received data.</returns>
        public string ReadExisting()
        {
            lock (m_sync)
                return m_encoding.GetString(m_readBuffer, 0, m_readSize);
        }

        /// <summary>
        /// Read received bytes.
        /// </summary>
        /// <param name="array">Destination array of bytes.</param>
        /// <param name="offset">Index in array where the copy operation starts.</param>
        /// <param name="length">Maximum bytes to copy.</param>
        /// <returns>
        /// Number of bytes copied.
        /// </returns>
        public int ReadExisting(byte[] array, int offset, int length)
        {
            if (array == null)
            {
                throw new BosMonArgumentNullException();
            }
            lock (m_sync)
            {
                // Copies at most length bytes of the latest chunk. Like the text overload, it does
                // not consume them.
                int copied = m_readSize;
                if (length < copied)
                    copied = length;
                Array.Copy(m_readBuffer, 0, array, offset, copied);
                return copied;
            }
        }

        /// <summary>
        /// Session run loop. Handles reconnect logic until user stops
        /// the client (or the client is disposed).
        /// </summary>
        private async Task RunAsync(Session session)
        {
            var token = session.Cts.Token;
            try
            {
                bool firstAttempt = true;
                while (!token.IsCancellationRequested)
                {
                    if (!firstAttempt)
                    {
                        ChangeState(session, TcpConnectionStates.DisconnectedReconnecting);
                        try
                        {
                            // Only reached after a connection ended while AutoReconnectDelay was
                            // above 0. The volatile field is read again on each retry, so a change
                            // applies to the next wait. Cancelling during the wait ends the
                            // session.
                            await Task.Delay(m_autoReconnectDelay, token).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException)
                        {
                            return;
                        }
                    }
                    firstAttempt = false;

                    await RunConnectionAsync(session).ConfigureAwait(false);

                    // A value of 0 or less ends the session after one connection, including a
                    // connection ended by Reconnect.
                    if (m_autoReconnectDelay <= 0)
                        break;
                }
            }
            finally
            {
                bool changed = false;
                lock (m_sync)
                {
                    // Only the session still installed clears m_session and the state. A session
                    // already replaced by a newer Open leaves both alone.
                    if (ReferenceEquals(m_session, session))
                    {
                        m_session = null;
                        // No Disconnected event after Dispose, which has already set the state
                        // itself.
                        changed = (m_connectionState != TcpConnectionStates.Disconnected && !m_disposed);
                        m_connectionState = TcpConnectionStates.Disconnected;
                    }
                }
                // notify outside the lock (async continuations must not run under the lock);
                // if a new session was started in the meantime, its state is left untouched
                if (changed)
                    ConnectionChanged(TcpConnectionStates.Disconnected);

                // Disposed last, after every use of the token. Close and Dispose catch
                // ObjectDisposedException for a Cts disposed in between.
                session.Cts.Dispose();
            }
        }

        /// <summary>
        /// Handles single connection session.
        /// </summary>
        private async Task RunConnectionAsync(Session session)
        {
            var token = session.Cts.Token;
            TcpClient client = null;
            bool wasConnected = false;
            // Per-connection buffer filled by ReadAsync outside the lock. Data is copied to
            // m_readBuffer under the lock, so ReadExisting never sees a half-filled buffer.
            var receiveBuffer = new byte[4096];
            try
            {
                ChangeState(session, TcpConnectionStates.Connecting);
                client = CreateClient();

                lock (m_sync)
                {
                    if (ReferenceEquals(m_session, session))
                    {
                        // A new client clears any reconnect request left over from the previous
                        // client.
                        m_reconnectRequested = false;
                        m_tcpClient = client;
                    }
                }

                token.ThrowIfCancellationRequested();

                // Cancellation (Stop/Dispose) aborts the pending operations
                // by closing the client; IO therefore also throws on Stop
                using (token.Register(() => CloseClientNoThrow(client)))
                {
                    // This ConnectAsync overload takes no token, so only the registration above,
                    // which closes the client, can abort it. Hostname and port are read when each
                    // attempt starts.
                    await client.ConnectAsync(m_hostname, m_port).ConfigureAwait(false);

                    token.ThrowIfCancellationRequested();

                    var stream = client.GetStream();
                    lock (m_sync)
                    {
                        // Dispose may already have removed the client, in which case its stream is
                        // not published.
                        if (ReferenceEquals(m_tcpClient, client))
                        {
                            m_stream = stream;
                        }
                    }

                    // Lets the finally report Disconnecting only for connections that actually
                    // reached Connected.
                    wasConnected = true;
                    ChangeState(session, TcpConnectionStates.Connected);

                    while (true)
                    {
                        var size = await stream.ReadAsync(receiveBuffer, 0, receiveBuffer.Length, token).ConfigureAwait(false);
                        if (size == 0)
                        {
                            // connection closed gracefully by server
                            break;
                        }

                        lock (m_sync)
                        {
                            // The session was stopped or replaced, so the chunk is dropped and the
                            // newer session's buffer is left untouched.
                            if (!ReferenceEquals(m_session, session))
                                return;
                            // With a 4096-byte receiveBuffer, size never exceeds the initial
                            // length of m_readBuffer, so with the current sizes it is not regrown.
                            if (m_readBuffer.Length < size)
                            {
                                m_readBuffer = new byte[size];
                            }
                            Array.Copy(receiveBuffer, 0, m_readBuffer, 0, size);
                            m_readSize = size;
                        }

                        // Raised synchronously before the next ReadAsync, so ReadExisting called
                        // from a handler sees exactly this chunk. A slow handler delays further
                        // reads.
                        DataReceived(size);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // normal
            }
            catch (Exception ex)
            {
                // After Close, Dispose or Reconnect, the failure is the expected result of closing
                // the client, so it is neither logged nor reported. ConsumeReconnectRequest clears
                // the flag, so one Reconnect hides only one failure.
                if (!token.IsCancellationRequested && !ConsumeReconnectRequest())
                {
                    BosMonLog.WriteException(LogSeverity.Error, "BosMonTcpClientAsync",
                        "RunConnectionAsync", ex);
                    // Only a SocketException carries a specific code. Anything else, including an
                    // IOException from the stream, is reported as SocketError.SocketError.
                    Error(GetErrorCode(ex as SocketException, SocketError.SocketError));
                }
            }
            finally
            {
                lock (m_sync)
                {
                    // Cleared only if Dispose or a newer connection has not already replaced the
                    // client.
                    if (ReferenceEquals(m_tcpClient, client))
                    {
                        m_tcpClient = null;
                        m_stream = null;
                    }
                }
                if (wasConnected)
                {
                    ChangeState(session, TcpConnectionStates.Disconnecting);
                }
                CloseClientNoThrow(client);
            }
        }

        private bool ConsumeReconnectRequest()
        {
            lock (m_sync)
            {
                bool requested = m_reconnectRequested;
                m_reconnectRequested = false;
                return requested;
            }
        }

        /// <summary>
        /// Handles sending of single buffer.
        /// </summary>
        private async Task SendCoreAsync(Task sendLock, NetworkStream stream,
            TcpClient client, byte[] buffer, int offset, int size)
        {
            await sendLock.ConfigureAwait(false);
            try
            {
                await stream.WriteAsync(buffer, offset, size).ConfigureAwait(false);
                DataSent(size);
            }
            catch (Exception ex)
            {
                // write mainly fails because client/stream has been closed,
                // but there are plenty of reasons
                BosMonLog.WriteException(LogSeverity.Error, "BosMonTcpClientAsync",
                    "Send", ex);
                Error(GetErrorCode(ex as SocketException, SocketError.SocketError));
                // Closes the client this send used, not whichever one is current, so a newer
                // connection is not affected.
                CloseClientNoThrow(client);
                // reconnect is tried only if receive loop spots the problem too
            }
            finally
            {
                m_sendLock.Release();
            }
        }

        private TcpClient CreateClient()
        {
            var client = new TcpClient();
            try
            {
                lock (m_sync)
                {
                    if (m_lingerState != null)
                        client.LingerState = m_lingerState;
                    client.ReceiveTimeout = m_receiveTimeout;
                    client.SendTimeout = m_sendTimeout;
                    client.NoDelay = m_noDelay;
                }
            }
            catch
            {
                // A rejected option closes the new client before rethrowing. The error then ends
                // this connection attempt through the catch in RunConnectionAsync.
                try { client.Close(); } catch { }
                throw;
            }
            return client;
        }

        /// <summary>
        /// The caller must hold m_sync, because the worker and Dispose replace or clear
        /// m_tcpClient. Does nothing while no client exists.
        /// </summary>
        private void ApplyOptionNoThrowLocked(Action<TcpClient> apply)
        {
            if (m_tcpClient == null)
                return;
            try
            {
                apply(m_tcpClient);
            }
            catch
            {
                // property might not be supported by this stack;
                // value is still kept and will be applied to the next client
            }
        }

        private static void CloseClientNoThrow(TcpClient client)
        {
            if (client == null)
                return;
            try
            {
                var socket = client.Client;
                // aborts pending async requests on the socket
                try { socket?.Shutdown(SocketShutdown.Both); } catch { }
            }
            catch { }
            try { client.Close(); } catch { }
        }

        private static SocketError GetErrorCode(SocketException ex, SocketError defaultValue)
        {
            if (ex == null)
                return defaultValue;
            return ex.SocketErrorCode;
        }

        private void ThrowIfDisposedLocked()
        {
            if (m_disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        private void ChangeState(Session session, TcpConnectionStates newState)
        {
            lock (m_sync)
            {
                // change state only if this session is still the active one and
                // state is not already overruled by the stopping logic
                if (!ReferenceEquals(m_session, session))
                    return;
                // After Close, only Disconnecting gets through, so a late Connecting or Connected
                // cannot override the stop.
                if (session.Stopping && newState != TcpConnectionStates.Disconnecting)
                    return;

                if (m_connectionState == newState)
                    return;
                m_connectionState = newState;

                // After Dispose the state is still updated, but no event is raised.
                if (m_disposed)
                    return;
            }

            // Raised outside the lock so a handler does not hold m_sync while it runs.
            ConnectionChanged(newState);
        }

        private bool IsDisposed
        {
            get
            {
                lock (m_sync)
                    return m_disposed;
            }
        }

        private void ConnectionChanged(TcpConnectionStates state)
        {
            var handlers = ConnectionChangedEvent;
            if (handlers == null)
                return;
            try
            {
                handlers(this, new ConnectionChangedEventArgs(state));
            }
            catch (Exception ex)
            {
                // caller code must not crash our worker task
                BosMonLog.WriteException(LogSeverity.Error, "BosMonTcpClientAsync",
                    "ConnectionChangedEvent", ex);
            }
        }

        private void DataReceived(int size)
        {
            var handlers = DataReceivedEvent;
            // No data or error events after Dispose. Connection events after Dispose are
            // suppressed in ChangeState and RunAsync instead.
            if (handlers == null || IsDisposed)
                return;
            try
            {
                handlers(this, new DataReceivedEventArgs(size));
            }
            catch (Exception ex)
            {
                // caller code must not crash our worker task
                BosMonLog.WriteException(LogSeverity.Error, "BosMonTcpClientAsync",
                    "DataReceivedEvent", ex);
            }
        }

        private void DataSent(int size)
        {
            var handlers = DataSentEvent;
            if (handlers == null || IsDisposed)
                return;
            try
            {
                handlers(this, new DataSentEventArgs(size));
            }
            catch (Exception ex)
            {
                // caller code must not crash our worker task
                BosMonLog.WriteException(LogSeverity.Error, "BosMonTcpClientAsync",
                    "DataSentEvent", ex);
            }
        }

        private void Error(SocketError error)
        {
            var handlers = ErrorEvent;
            if (handlers == null || IsDisposed)
                return;
            try
            {
                handlers(this, new ErrorEventArgs(error));
            }
            catch (Exception ex)
            {
                // caller code must not crash our worker task
                BosMonLog.WriteException(LogSeverity.Error, "BosMonTcpClientAsync",
                    "ErrorEvent", ex);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="BosMonAsyncTcpClient"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to  releases only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            TcpClient client;
            CancellationTokenSource sessionCts;
            lock (m_sync)
            {
                if (m_disposed)
                    return;
                m_disposed = true;
                client = m_tcpClient;
                m_tcpClient = null;
                m_stream = null;
                sessionCts = m_session?.Cts;
                // The state is set directly without an event. With m_disposed set, the worker's
                // finally raises none either.
                m_connectionState = TcpConnectionStates.Disconnected;
            }

            // Disposing is user release only; events (ConnectionChanged with Disconnected)
            // intentionally not raised
            if (disposing)
            {
                // A session that has already finished may have disposed the Cts. The session's own
                // finally still runs and clears m_session.
                try { sessionCts?.Cancel(); } catch (ObjectDisposedException) { }
                CloseClientNoThrow(client);
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="BosMonAsyncTcpClient"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
