using HttpServer;
using System;
using System.Collections.Generic;
using BosMon.Exceptions;

namespace HttpPages.Handlers
{
  /// <summary>
  /// Defines a factory for classes derived from <see cref="BosMonApiControllerBase"/>
  /// </summary>
  /// <remarks>Implements <see cref="IBosMonApiControllerFactory"/>.</remarks>
  public class BosMonApiControllerFactory<T> : IBosMonApiControllerFactory where T : BosMonApiControllerBase 
  {
    private KeyValuePair<BmHttpVerbs, string>[] handlerKeys; 
    private HttpModuleHandler parentHandler;
    private readonly Func<T> controllerFactory;

    /// <summary>
    /// Constructs a new <see cref="BosMonApiControllerFactory{T}"/>.
    /// </summary>
    /// <param name="factory">A <see cref="Func{TResult}">factory</see> that produces
    /// a new instance of <typeparamref name="T"/>,
    /// corresponding to this <see cref="BosMonApiControllerFactory{T}"/>.</param>
    public BosMonApiControllerFactory(Func<T> factory)
    {
      // A null factory is rejected at construction, so Add never receives a null delegate.
      controllerFactory = factory ?? throw new BosMonArgumentNullException(nameof(factory));
    }

    /// <inheritdoc />
    /// <summary>
    /// Registers an handler for the messages.
    /// </summary>
    /// <param name="handler">The handler.</param>
    /// <param name="path">The path.</param>
    public void RegisterHttpHandler(HttpModuleHandler handler, string path)
    {
      // The returned keys are kept so UnregisterHttpHandler can remove exactly the verb and path
      // pairs that Add created.
      handlerKeys = handler.Add(path, controllerFactory);
      parentHandler = handler;
    }

    /// <inheritdoc />
    /// <summary>
    /// Removes the handler.
    /// </summary>
    public void UnregisterHttpHandler()
    {
      // Unregistering before any registration, or a second time, does nothing.
      if (handlerKeys == null)
      {
        return;
      }

      foreach (KeyValuePair<BmHttpVerbs, string> handlerKey in handlerKeys)
      {
        // Remove takes the path first and the verb second, which is the reverse of the key/value
        // order stored in the pair.
        parentHandler.Remove(handlerKey.Value, handlerKey.Key);
      }

      // Both fields are cleared so a repeated call becomes a no-op and the handler reference is
      // released. Calling RegisterHttpHandler twice without unregistering overwrites the earlier
      // keys.
      handlerKeys = null; 
      parentHandler = null;
    }
  }
}
