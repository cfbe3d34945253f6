namespace HttpPages.Channels {
  using BosMon.Collections;
  using BosMon.Exceptions;
  using System.Security.Principal;
  using System.Web.Security;
  using Unosquare.Net;

  /// <summary>
  /// Keeps a WebSocketContext alongside the shared base state.
  /// </summary>
  public class WsChannelContext : GenericChannelContext, IWsChannelContext, IHttpChannelContext {
    /// <summary>
    /// Stays null until the setter is called, because the constructor does not set it.
    /// </summary>
    private WebSocketContext webSocketContext;

    public WsChannelContext(HttpServer.IBosMonHttpListenerContext context)
      : base(context) {
    }

    public WebSocketContext WebSocketContext {
      get {
        return this.webSocketContext;
      }
  
      set {
        this.webSocketContext = value;
      }
    }

    /// <summary>
    /// Empty and virtual, so subclasses can override them.
    /// </summary>
    public virtual void RegisterListeners() {
    }
    public virtual void UnregisterListeners() {
    }
  }
}
