/*
 * Sends live telegrams to one client, over a WebSocket or, when there is no socket, as a chunked
 * HTTP response. When the socket opens, the handler stores the socket's channel arguments and
 * subscribes itself to the CloseHub. If the serialization writer factory's name matches a resolved
 * string, it sends a resolved text message, and then it sends a LiveTelegram stamped with the
 * current local time. Telegrams pushed later through SendTelegramAsync go to
 * SendSerializableAsync, which picks the transport by which context is set. Closing the socket
 * unsubscribes the handler from the hub.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using HttpPages.Channels;
using HttpPages.Handlers;
using HttpPages.Serializable;

internal sealed class LiveTelegramSocketHandler : BosMonWsControllerBase
{
    public readonly string chunkedResponseName;
    private GenericChannelArguments _channelArguments;
    private readonly CloseHub _closeHub;

    public LiveTelegramSocketHandler(CloseHub closeHub, string transferEncoding, BosMon.Data.Serialization.IBosMonSerializationWriterFactory composer)
        : base(composer)
    {
        // Both arguments are required; the transfer-encoding string is kept as the name passed to
        // RespondChunkedAsync for HTTP responses.
        _closeHub = closeHub ?? throw new BosMon.Exceptions.BosMonArgumentNullException(StringResolver.GetString(-1844668813));
        chunkedResponseName = transferEncoding ?? throw new BosMon.Exceptions.BosMonArgumentNullException(StringResolver.GetString(-1844668831));
    }

    public override async System.Threading.Tasks.Task WebsocketOpenedAsync(System.Threading.CancellationToken cancellationToken)
    {
        // This must run before any send, because the WebSocket branch of SendSerializableAsync
        // reads Extensions from these arguments.
        _channelArguments = new GenericChannelArguments(WebSocketContext);

        PrepareConnection();
        NotifyOpened();

        // The optional text message is awaited first, so the client receives it before the
        // LiveTelegram.
        if (SerializationWriterFactory.Name == StringResolver.GetString(-1844668803))
        {
            await SendWebSocketAsync(StringResolver.GetString(-1844663656), cancellationToken).ConfigureAwait(false);
        }

        await SendWebSocketAsync(CreateLiveSerializable(), cancellationToken).ConfigureAwait(false);
    }

    public override async System.Threading.Tasks.Task WebsocketClosedAsync(System.Threading.CancellationToken cancellationToken)
    {
        NotifyClosed();
    }

    protected void PrepareConnection()
    {
    }

    protected void NotifyOpened()
    {
        _closeHub.Subscribe(this);
    }

    protected void NotifyClosed()
    {
        _closeHub.Unsubscribe(this);
    }

    protected BosMon.Data.Serialization.IBosMonSerializable CreateLiveSerializable()
    {
        return new LiveTelegram(DateTime.Now);
    }

    public async System.Threading.Tasks.Task SendSerializableAsync(BosMon.Data.Serialization.IBosMonSerializable serializable, System.Threading.CancellationToken cancellationToken)
    {
        // A WebSocket context wins over an HTTP context; with neither set, the method throws
        // BosMonIOException instead of dropping the data.
        if (WebSocketContext != null)
        {
            await SendWebSocketAsync(
                serializable,
                new TelegramSerializationAdditionalInfo(_channelArguments.Extensions),
                cancellationToken)
                .ConfigureAwait(false);
            return;
        }

        if (HttpContext != null)
        {
            await RespondChunkedAsync(
                serializable,
                new TelegramSerializationAdditionalInfo(_channelArguments?.Extensions),
                chunkedResponseName,
                cancellationToken)
                .ConfigureAwait(false);
            return;
        }

        throw new BosMon.Exceptions.BosMonIOException();
    }

    /// <summary>
    /// A telegram is sent as an IBosMonSerializable through the same transport choice as any other
    /// payload.
    /// </summary>
    public System.Threading.Tasks.Task SendTelegramAsync(ITelegram telegram, System.Threading.CancellationToken cancellationToken)
    {
        return SendSerializableAsync(telegram, cancellationToken);
    }
}
