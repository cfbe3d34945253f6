/*
 * Channel context for plain HTTP clients that passes its listener context to the base and adds
 * empty listener hooks.
 */
namespace HttpPages.Channels {
  using BosMon.Collections;
  using BosMon.Exceptions;
  using System.Web.Security;

  public class HttpChannelContext : GenericChannelContext {
    public HttpChannelContext(HttpServer.IBosMonHttpListenerContext context)
      : base(context) {
    }

    public void RegisterListeners() {
    }
    public void UnregisterListeners() {
    }
  }
}
