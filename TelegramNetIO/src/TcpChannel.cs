/*
 * Runs a background thread that keeps a TCP connection open to a host and port taken from the
 * owner settings. It reads incoming bytes into a fixed buffer, passes them to OnDataReceived, and
 * reconnects after every failure or disconnect until stopped. Open restarts the thread when the
 * channel is enabled, and Close stops it. Both go through StopWorker, which calls CloseConnection
 * to set the stop flag, signal stopEvent and close the socket and stream so a pending connect or
 * read returns, then joins the thread. Subclasses hook the virtual On* methods, most of which
 * report channel state changes.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

using BosMon.Utils;
using BosMon.Log;

using TelegramNetIO.InChannel;

internal abstract class TcpChannel : TelegramSourceBase
{
    /// <summary>
    /// Read by the worker on every connect attempt, so a subclass sets it through SetOwner before
    /// Open.
    /// </summary>
    private ConfigurationSettings owner;
    public virtual ConfigurationSettings GetOwner() => owner;
    protected virtual void SetOwner(ConfigurationSettings owner) => this.owner = owner;
    public virtual ConfigurationSettings GetConfiguration() => GetOwner();

    private Stream stream;
    protected Stream GetStream()
        => this.stream;

    private TcpClient client; protected Socket GetSocket() => client?.Client;

    private readonly object syncRoot = new object();
    /// <summary>
    /// Starts true so nothing runs before AllowRunning. It is volatile because Close writes it on
    /// one thread while the worker loop polls it on another.
    /// </summary>
    private volatile bool stopped = true;
    /// <summary>
    /// Manual-reset, so once set it stays signalled for the WaitAny in a pending connect until
    /// AllowRunning resets it.
    /// </summary>
    private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

    private Thread workerThread;
    protected bool IsWorkerRunning() => workerThread != null && workerThread.IsAlive;

    public TcpChannel(TelegramBridge bridge)
        : base(bridge) { }

    protected virtual void OnError(Exception error) => RaiseChannelStateChanged(this, InChannelState.Disconnected, error.Message);

    protected virtual void OnDataReceived(byte[] data, int count) { }

    protected virtual void OnConnecting() => RaiseChannelStateChanged(this, InChannelState.Connecting);

    protected virtual void OnPrepareConnection() { }
    
    protected virtual void OnConnected() => RaiseChannelStateChanged(this, InChannelState.Connected);

    protected virtual void OnDisconnected() => RaiseChannelStateChanged(this, InChannelState.Disconnected);

    protected virtual void OnStopped() { }

    protected virtual void OnClosed() => RaiseChannelStateChanged(this, InChannelState.Disconnected);

    protected virtual void CloseConnection()
    {
        stopped = true;
        stopEvent.Set();

        TcpClient currentClient = client;
        if (currentClient != null)
        {
            // Closing the client and stream from outside the worker makes a blocked Read return or
            // throw, which is how a stop interrupts a live connection.
            currentClient.Close();
            client = null;
        }

        Stream currentStream = stream;
        if (currentStream != null)
        {
            currentStream.Close();
            stream = null;
        }
    }

    protected virtual void AllowRunning()
    {
        stopped = false;
        stopEvent.Reset();
    }

    private void StopWorker()
    {
        // Called by Close and Open; calling either from a callback running on the worker thread
        // would make Join wait for the current thread itself.
        Thread thread = workerThread;
        if (thread == null)
        {
            return;
        }

        CloseConnection();
        workerThread = null;

        thread.Join();
    }

    private void StartWorker()
    {
        var thread = new Thread(Run);
        thread.IsBackground = true;
        
        // Ensure that 'AllowRunning()' method call is invoked before the per-thread job
        // just to make sure that all due prerequsites have set, and the thread won't stop the next time
        AllowRunning();

        // An AllowRunning override that leaves stopped set prevents the thread from starting at
        // all.
        if (stopped)
        {
            return;
        }

        workerThread = thread;
        thread.Start();
    }

    private void Run()
    {
        try
        {
            // One 256-byte buffer is reused for every read, so OnDataReceived must copy the first
            // count bytes if it keeps them beyond the call.
            byte[] buffer = new byte[256];
            BosMonLog.WriteLine(LogSeverity.Fatal, LogTexts.Channels, Messages.Sys_StartThread, LogTexts.OutChannelThread);
            OnStopped();

            while (!stopped)
            {
                // Hook run before each attempt, including reconnects; it may block, which is why
                // stopped is checked again right after.
                OnPrepareConnection();
                if (stopped)
                {
                    break;
                }

                var tcpClient = new TcpClient();
                try
                {
                    client = tcpClient;

                    try
                    {
                        OnConnecting();

                        IAsyncResult asyncResult;
                        WaitHandle waitHandle;
                        try
                        {
                            // GetStoredText supplies the host and GetTimeoutSeconds supplies the
                            // port argument of BeginConnect.
                            asyncResult = tcpClient.BeginConnect(owner.GetStoredText(), owner.GetTimeoutSeconds(), null, null);
                            waitHandle = asyncResult.AsyncWaitHandle;
                            try
                            {
                                // Index 0 means stopEvent fired before the connect finished. The
                                // client is closed, and the thrown exception takes the same path
                                // as a failed connect.
                                if (WaitHandle.WaitAny(new[] { stopEvent, waitHandle }) == 0)
                                {
                                    tcpClient.Close();
                                    throw new Exception(Messages.ConnectionAbortedByUser);
                                }

                                tcpClient.EndConnect(asyncResult);
                            }
                            finally
                            {
                                waitHandle.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            // After reporting, the loop tries again at once unless stopped; there
                            // is no delay between attempts beyond what OnPrepareConnection adds.
                            OnError(ex);
                            continue;
                        }

                        if (stopped)
                        {
                            break;
                        }

                        using (Stream networkStream = tcpClient.GetStream())
                        {
                            try
                            {
                                stream = networkStream;

                                OnConnected();
                                while (!stopped)
                                {
                                    int count = 0;
                                    try
                                    {
                                        if (!networkStream.CanRead)
                                        {
                                            break;
                                        }

                                        count = networkStream.Read(buffer, 0, buffer.Length);
                                        if (count > 0)
                                        {
                                            OnDataReceived(buffer, count);
                                        }
                                        else
                                        {
                                            // A zero-byte read means the remote side closed the
                                            // connection.
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A read error ends the read loop, like stop, a zero-byte
                                        // read or an unreadable stream, and leads to a reconnect.
                                        OnError(ex);
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                stream = null;
                            }
                        } // using...
                    }
                    finally
                    {
                        // Cleared before disposal, so GetSocket returns null once this attempt is
                        // over, whatever ended it.
                        client = null;
                    }
                }
                finally
                {
                    (tcpClient as IDisposable)?.Dispose();
                }

                // Reached only after a connected session's read loop ends; failed connects report
                // through OnError instead.
                OnDisconnected();
            } // while...
        }
        catch (Exception ex)
        {
            // Any exception escaping the loop ends the thread for good; only Open starts a new
            // one.
            BosMonLog.WriteLine(LogSeverity.Fatal, LogTexts.Channels, LogTexts.InChannelThreadException, LogTexts.ThreadException + ex.ToString());
            OnError(ex);
        }
        finally
        {
            try
            {
                // Runs however the thread ends; its own exceptions are logged so they cannot
                // escape the thread.
                OnClosed();
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Fatal, LogTexts.Channels, LogTexts.InChannelThreadException, LogTexts.ThreadException + ex.ToString());
            }
        }
    }

    public override void Close() => StopWorker();

    public override void Open()
    {
        StopWorker();

        if (GetEnabled())
        {
            StartWorker();
        }
    }
}
