using System;
using System.Net;
using System.Threading;
using BosMon;
using BosMon.Exceptions;
using HttpPages.Handlers;
using HttpServer;
using System.Threading.Tasks;

/// <summary>
/// WebSocket Controller Activator
/// </summary>
internal sealed class ControllerRouter
{
    private readonly Func<BosMonWsControllerBase> _activator;


    public ControllerRouter(Func<BosMonWsControllerBase> activator)
    {
        _activator = activator ?? throw new BosMonArgumentNullException(nameof(activator));
    }


    /// <summary>
    /// Instancia el objeto para el contexto pasado
    /// Sirve controladores Action/Response
    /// </summary>
    /// <param name="httpContext">Contexto</param>
    /// <returns>Retorna la instancia al objeto</returns>
    public BosMonWsControllerBase CreateController(IBosMonWebSocketListenerContext httpContext)
    {
        var obj = _activator();
        obj.SetHttpContext(httpContext);
        obj.SetWebSocketContext(httpContext);
        return obj;
    }

    /// <summary>
    /// Instancia el objeto para el contexto pasado
    /// Sirve Controladores Endpoint
    /// </summary>
    /// <param name="httpContext">Contexto</param>
    /// <returns>Retorna la instancia al objeto</returns>
    public BosMonWsControllerBase CreateController(IBosMonHttpListenerContext httpContext)
    {
        var obj = _activator();
        obj.SetHttpContext(httpContext);
        return obj;
    }


    /// <summary>
    /// Procesa la conexión websocket
    /// </summary>
    /// <param name="socketContext">Contexto Socket</param>
    /// <param name="cancellationToken"></param>
    /// <returns>Retorna un resultado <see cref="HttpStatusCode"/> opcionalmente</returns>
    public async Task<HttpStatusCode?> HandleWebSocketAsync(IBosMonWebSocketListenerContext socketContext, CancellationToken cancellationToken)
    {
        // Each received message and the close event release the semaphore once. Each loop pass
        // consumes one release and handles at most one queued message.
        var semaphore = new SemaphoreSlim(0);
        var close = false;
        var queue = new System.Collections.Concurrent.ConcurrentQueue<string>();
        // After 6000 ms with nothing received, a ping is sent to keep the socket alive and to
        // detect that it has dropped.
        const int keepalivems = 6000;

        var socket = await socketContext.AcceptWebSocketAsync().ConfigureAwait(false);

        if (!socket.IsOpen)
        {
            return null;
        }

        var controller = CreateController(socketContext);

        // The handlers are attached only after the controller exists, so nothing is queued for a
        // socket whose handshake did not leave it open.
        socket.OnClose += (sender, e) =>
        {
            Volatile.Write(ref close, true);
            semaphore.Release();
        };

        socket.OnMessage += (sender, e) =>
        {
            queue.Enqueue(e.Data);
            semaphore.Release();
        };

        try
        {
            await controller.WebsocketOpenedAsync(cancellationToken).ConfigureAwait(false);

            // The socket may close while the opened callback is still running. In that case the
            // loop is skipped, and CloseAsync is sent only if a close event was seen.
            if (Volatile.Read(ref close) || !socket.IsOpen)
            {
                if (Volatile.Read(ref close))
                    await socket.CloseAsync(Unosquare.Net.CloseStatusCode.Normal, null, cancellationToken).ConfigureAwait(false);

                return HttpStatusCode.OK;
            }

            while (true)
            {
                // start receiving messages
                var semaphoreResult = await semaphore.WaitAsync(keepalivems, cancellationToken).ConfigureAwait(false);

                if (semaphoreResult == false)
                {
                    // send ping after the keepalive interval of inactivity
                    await socket.SendWebSocketPingAsync(cancellationToken).ConfigureAwait(false);

                    // exit on socket closure
                    if (socket.IsOpen)
                        continue;

                    return HttpStatusCode.OK;
                }

                // The queue is drained before the close flag is checked. Messages that arrived
                // before the close are still delivered.
                if (queue.TryDequeue(out var message))
                {
                    // A failing message handler is logged and the session keeps going, so one bad
                    // message does not end the connection.
                    try
                    {
                        await controller.WebsocketMessageReceivedAsync(message, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, nameof(HandleWebSocketAsync), $"Error in {nameof(controller.WebsocketMessageReceivedAsync)}", ex);
                    }

                    continue;
                }

                // exit on a close frame
                if (!Volatile.Read(ref close))
                    continue;

                await socket.CloseAsync(Unosquare.Net.CloseStatusCode.Normal, null, cancellationToken).ConfigureAwait(false);

                return HttpStatusCode.OK;
            }
        }
        finally
        {
            // Runs on every exit path, including cancellation. It uses CancellationToken.None so
            // the cleanup is not cut short by the token that ended the session.
            await controller.WebsocketClosedAsync(CancellationToken.None).ConfigureAwait(false);
        }
    }


    /// <summary>
    /// Procesa la conexión por HTTP
    /// </summary>
    /// <param name="httpContext">Contexto HTTP</param>
    /// <param name="cancellationToken">Cancelation token</param>
    /// <returns></returns>
    public async Task<HttpStatusCode?> HandleHttpRequestAsync(IBosMonHttpListenerContext httpContext, CancellationToken cancellationToken)
    {
        return await CreateController(httpContext).HttpRequestAsync(cancellationToken);
    }
}
