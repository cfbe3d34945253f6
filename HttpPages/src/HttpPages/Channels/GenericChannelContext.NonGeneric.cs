/*
 * Holds the per-connection state of a channel: the listener context, a login name copied from that
 * context's username, the last sent object, a queue of outgoing strings and a wakeup semaphore.
 * Close and Wakeup each release the semaphore once, so a thread blocked on WakeupSemaphore can
 * resume; Close also raises DoClose.
 */
namespace HttpPages.Channels {
  using BosMon.Data;
  using BosMon.Data.Serialization;
  using System.Threading;
  using BosMon.Collections;
  using BosMon.Exceptions;

  public class GenericChannelContext : IHttpChannelContext {
    private HttpServer.IBosMonHttpListenerContext httpClientContext;
    private bool doClose;
    private string loginName;
    private IBosMonSerializable lastSent;
    /// <summary>
    /// The initial count is zero, so a wait blocks until Close or Wakeup releases it.
    /// </summary>
    private readonly SemaphoreSlim wakeupSemaphore = new SemaphoreSlim(0);
    private readonly LockFreeQueue<string> txQueue = new LockFreeQueue<string>();
    private GenericChannelArguments arguments;

    public GenericChannelContext(HttpServer.IBosMonHttpListenerContext context) {
      // Checked first because the constructor reads context.Username next.
      if (context == null) {
        throw new BosMonArgumentNullException();
      }
      this.SetHttpClientContext(context);
      this.LoginName = context.Username;
    }

    public HttpServer.IBosMonHttpListenerContext HttpClientContext {
      get {
        return this.httpClientContext;
      }
    }

    private void SetHttpClientContext(HttpServer.IBosMonHttpListenerContext context) {
      this.httpClientContext = context;
    }

    public void Close() {
      // The flag is set before the release, so a thread woken by it already sees DoClose as true.
      this.DoClose = true;
      this.WakeupSemaphore.Release();
    }

    public void Wakeup() {
      this.WakeupSemaphore.Release();
    }
    public bool DoClose {
      get {
        return this.doClose;
      }
      // Close is the only shown writer, and nothing shown sets it back to false.
      protected set {
        this.doClose = value;
      }
    }

    public string LoginName {
      get {
        return this.loginName;
      }
      set {
        this.loginName = value;
      }
    }

    public IBosMonSerializable LastSent {
      get {
        return this.lastSent;
      }
      set {
        this.lastSent = value;
      }
    }

    public SemaphoreSlim WakeupSemaphore {
      get {
        return this.wakeupSemaphore;
      }
    }


    public LockFreeQueue<string> TxQueue {
      get {
        return this.txQueue;
      }
    }

    public GenericChannelArguments Arugments {
      get {
        return this.arguments;
      }
      set {
        this.arguments = value;
      }
    }
  }
}
