using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Log;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;

/// <summary>
/// Simple web service for serving HTTP API requests
/// </summary>
/// <seealso cref="WebServer2" />
internal sealed class EmbeddedWebHost : WebServer2
{
  int port;
  string host;
  int securePort;
  string prefix;
  int boundPort;
  string url;

  WebServer httpServer = null;
  WebServer httpsServer = null;
  WebServer adminServer;
  bool isRunning;
  bool isSecure;
  bool isReady;

  /// <summary>
  /// HTTP port
  /// </summary>
  public int GetPort()
  { return port; }
  protected void SetPort(int value)
  { port = value; }

  /// <summary>
  /// HTTP URL
  /// </summary>
  public string GetHost()
  { return host; }
  protected void SetHost(string value)
  { host = value; }

  /// <summary>
  /// HTTPS port
  /// </summary>
  public int GetSecurePort()
  { return securePort; }
  protected void SetSecurePort(int value)
  { securePort = value; }

  /// <summary>
  /// HTTPS prefix
  /// </summary>
  public string GetPrefix()
  { return prefix; }
  protected void SetPrefix(string value)
  { prefix = value; }

  /// <summary>
  /// HTTPS certificate port
  /// </summary>
  public int GetBoundPort()
  { return boundPort; }
  protected void SetBoundPort(int value)
  { boundPort = value; }

  /// <summary>
  /// HTTPS certificate URL
  /// </summary>
  public string GetUrl()
  { return url; }
  protected void SetUrl(string value)
  { url = value; }

  /// <summary>
  /// Gets the HTTP webserver
  /// </summary>
  protected WebServer GetHttpServer()
  { return httpServer; }

  private void SetHttpServer(WebServer value)
  { httpServer = value; }

  protected WebServer GetHttpsServer()
  { return httpsServer; }

  private void SetHttpsServer(WebServer value)
  { httpsServer = value; }

  protected WebServer GetAdminServer()
  { return adminServer; }

  private void SetAdminServer(WebServer value)
  { adminServer = value; }

  /// <summary>
  /// Does the http worker thread run
  /// </summary>
  public bool GetIsRunning()
  { return isRunning; }

  private void SetIsRunning(bool value)
  { isRunning = value; }

  /// <summary>
  /// Does the https worker thread run
  /// </summary>
  public bool GetIsSecure()
  { return isSecure; }

  private void SetIsSecure(bool value)
  { isSecure = value; }

  /// <summary>
  /// Does the https certificate worker thread run
  /// </summary>
  public bool GetIsReady()
  { return isReady; }

  private void SetIsReady(bool value)
  { isReady = value; }

  /// <summary>
  /// Registers the authenticated modules and runs the web server
  /// </summary>
  /// <returns>Task</returns>
  async Task RunServerAsync(WebServer server, AccountLookupHandler config, Action startAction, Action stopAction)
  {
    // One holder is shared by both auth modules and the two page modules, so what authentication
    // stores in it is what the pages read.
    ItemHolder holder = new ItemHolder();
    // Both auth modules get the same resolved string. They are registered before the page modules
    // so requests pass through authentication first.
    server.RegisterModule(new BasicAuthModule(StringResolver.Resolve(-712205897), config, holder, false));
    server.RegisterModule(new CookieAuthHandler(StringResolver.Resolve(-712205897), config, holder, false));
    server.RegisterModule(new AuthorizedWebModule(this, holder));
    server.RegisterModule(new DiagnosticsModule(this, holder));
    try
    {
      // The start callback runs only once the server is actually running. Until then the state
      // fields still hold their previous values.
      await server.RunAsync(default(CancellationToken), () => startAction?.Invoke()).ConfigureAwait(false);
    }
    finally
    {
      // The stop callback runs even when RunAsync throws, so the state is reset before the
      // caller's catch logs the exception.
      stopAction?.Invoke();
    }
  }

  async Task RunServerAsync(WebServer server, string target, Action startAction, Action stopAction)
  {
    server.RegisterModule(new RedirectModule(this, target));
    try
    {
      await server.RunAsync(default(CancellationToken), () => startAction?.Invoke()).ConfigureAwait(false);
    }
    finally
    {
      stopAction?.Invoke();
    }
  }

  public void Listen(string address, int listenPort, string target)
  {
    // Both Listen overloads share the HTTP slot, so only one of redirect or authenticated mode can
    // run at a time. The slot is filled only by the start callback, so this check does not see a
    // server that is still starting.
    if(GetHttpServer() != null) {
      return;
    }
    BosMonLog.WriteLine(LogSeverity.Report,
      "dieser", "helper", "init " + address
        + " ");
    WebServer value
      = new WebServer(address, RoutingStrategy.Wildcard);
    // The listener runs on a pool thread, so this method returns before the server is up. Failures
    // are logged there and never reach the caller.
    Task.Run(async delegate
      {
        try
        {
          await RunServerAsync(value, target,
            delegate
            {
              SetHttpServer(value);
              SetHost(address);
              SetPort(listenPort);
              SetIsRunning(true);
              OnStarted(true);
            },
            delegate
            {
              // Clearing the slot here is what allows Listen to be called again after the server
              // stops.
              SetHttpServer(null);
              SetHost(null);
              SetPort(0);
              SetIsRunning(false);
              OnStopped(true);
            });
        }
        catch(Exception e)
        {
          BosMonLog.WriteException(LogSeverity.Error,
            "exception", "helper", e);
        }
      });
  }

  public void Listen(string address, int listenPort, AccountLookupHandler config)
  {
    if(GetHttpServer() != null) {
      return;
    }
    BosMonLog.WriteLine(LogSeverity.Report,
      "dieser", "helper", "init " + address
        + " ");
    WebServer value
      = new WebServer(address, RoutingStrategy.Wildcard);
    Task.Run(async delegate
      {
        try
        {
          await RunServerAsync(value, config,
            delegate
            {
              SetHttpServer(value);
              SetHost(address);
              SetPort(listenPort);
              SetIsRunning(true);
              OnStarted(true);
            },
            delegate
            {
              SetHttpServer(null);
              SetHost(null);
              SetPort(0);
              SetIsRunning(false);
              OnStopped(true);
            });
        }
        catch(Exception e)
        {
          BosMonLog.WriteException(LogSeverity.Error,
            "exception", "helper", e);
        }
      });
  }

  public void ListenSecure(string address, int listenPort, AccountLookupHandler config, X509Certificate certificate)
  {
    // The HTTPS slot is filled only when the server starts and is cleared when it stops, the same
    // as the HTTP slot.
    if(GetHttpsServer() != null) {
      return;
    }
    WebServer value = new WebServer(address, certificate, RoutingStrategy.Wildcard);
    Task.Run(async delegate
      {
        try
        {
          await RunServerAsync(value, config,
            delegate
            {
              SetHttpsServer(value);
              SetPrefix(address);
              SetSecurePort(listenPort);
              SetIsSecure(true);
              OnStarted(true);
            },
            delegate
            {
              SetHttpsServer(null);
              SetPrefix(null);
              SetSecurePort(0);
              SetIsSecure(false);
              OnStopped(true);
            });
        }
        catch(Exception e)
        {
          BosMonLog.WriteException(LogSeverity.Error,
            "exception", "helper", e);
        }
      });
  }

  public void ListenAdmin(string address, int listenPort, AccountLookupHandler config, X509Certificate certificate)
  {
    // Unlike the other listeners, the admin slot is set right after the task is queued, not in the
    // start callback. The stop callback never clears it, so after the first call this check always
    // returns early, even once the server has stopped.
    if(GetAdminServer() != null) {
      return;
    }
    WebServer value
      = new WebServer(address, certificate, RoutingStrategy.Wildcard);
    Task.Run(async delegate
      {
        try
        {
          await RunServerAsync(value, config,
            delegate
            {
              // Only the ready flag tracks the admin server's running state. Its address and port
              // are recorded once, below.
              SetIsReady(true);
              OnStarted(true);
            },
            delegate
            {
              SetIsReady(false);
              OnStopped(true);
            });
        }
        catch(Exception e)
        {
          BosMonLog.WriteException(LogSeverity.Error,
            "exception", "helper", e);
        }
      });
    // This runs on the calling thread right after the task is queued, whether or not the server
    // manages to start.
    SetAdminServer(value);
    SetUrl(address);
    SetBoundPort(listenPort);
  }

  /// <summary>
  /// Stops the HTTP server and waits until it has stopped.
  /// </summary>
  public void StopListen()
  {
    StopAndWait(GetHttpServer);
  }

  public void StopListenSecure()
  {
    StopAndWait(GetHttpsServer);
  }

  public void StopListenAdmin()
  {
    StopAndWait(GetAdminServer);
  }

  /// <summary>
  /// Stops the servers that serve a certificate (HTTPS and relay), before a certificate is loaded again.
  /// </summary>
  public void Stop()
  {
    StopListenSecure();
    GetAdminServer()?.Dispose();
  }

  void StopAndWait(Func<WebServer> slot)
  {
    WebServer server = slot();
    if (server == null)
    {
      return;
    }
    server.Dispose();
    for (int i = 0; i < 500 && slot() == server; i++)
    {
      Thread.Sleep(10);
    }
  }
}
