/*
 * Serves stored and live telegrams to clients over HTTP and WebSocket. Both entry points parse the
 * channel arguments from the request context into a shared field, select matching telegrams from
 * the form's list under its read lock, and serialize each one separately. An HTTP request ends
 * once that backlog is written. A WebSocket open also registers a handler on the form so later
 * processed telegrams are pushed, sends a live marker after the backlog, and unregisters the
 * handler when the socket closes. The handler reads the shared argument field, so it uses the
 * extensions from the most recent open or request.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using HttpPages.Channels;
using HttpPages.Handlers;
using HttpPages.Serializable;
using HttpServer;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

internal sealed class TelegramStreamController : BosMonWsControllerBase
{
    private readonly TelegramsForm form;
    /// <summary>
    /// Written by each HTTP request and each socket open, and read by OnTelegramProcessed; the
    /// instance keeps only the latest arguments.
    /// </summary>
    private GenericChannelArguments arguments = default;

    public TelegramStreamController(TelegramsForm telegramsForm)
    {
        // A form is required because every method reads its telegram list or its
        // processed-telegram event.
        form = telegramsForm ?? throw new BosMonArgumentNullException(ResourceStrings.GetString(-2076577715));
    }

    /// <summary>
    /// Since takes precedence over Num: a non-negative Since selects by timestamp and ignores Num
    /// entirely.
    /// </summary>
    protected List<IBosMonSerializable> CollectTelegrams(GenericChannelArguments channelArguments)
    {
        int index = default;
        List<IBosMonSerializable> result = new List<IBosMonSerializable>();
        if (channelArguments.Since >= 0L)
        {
            // The lock is held across the count and every indexed read, and the using block
            // releases it even if a read throws.
            using (form.GetTelegramList().AcquireReadLock())
            {
                // Walks from the last index down to 0, so results come out in reverse list order;
                // every entry with a Timestamp at or after Since is included.
                for (index = form.GetTelegramList().GetCount() - 1;
                    index >= 0;
                    index--)
                {
                    if (form.GetTelegramList()[index].GetTelegram().Timestamp >= channelArguments.Since)
                    {
                        result.Add((IBosMonSerializable) form.GetTelegramList()[index].GetTelegram());
                    }
                }
            }

            return result;
        }

        // Reached only when Since is negative; a Num of zero or less returns an empty list.
        if (channelArguments.Num <= 0)
        {
            return result;
        }

        using (form.GetTelegramList().AcquireReadLock())
        {
            // Takes the first min(Num, count) entries in reverse order. For example, Num 5 with 3
            // stored telegrams yields indices 2, 1, 0, and Num 2 with 10 stored yields indices 1,
            // 0.
            for (index = (channelArguments.Num > form.GetTelegramList().GetCount()
                    ? form.GetTelegramList().GetCount()
                    : channelArguments.Num) - 1;
                index >= 0;
                index--)
            {
                result.Add((IBosMonSerializable) form.GetTelegramList()[index].GetTelegram());
            }
        }

        return result;
    }

    public override async Task<HttpStatusCode?> HttpRequestAsync(CancellationToken cancellationToken)
    {
        IBosMonSerializationWriter writer = SerializationWriterFactory.CreateInstance();
        GenericChannelArguments channelArguments = new GenericChannelArguments(HttpContext);
        arguments = channelArguments;
        // All three send paths build this object from the same extensions and constant, so HTTP,
        // backlog and live messages are serialized alike.
        TelegramSerializationAdditionalInfo additionalInfo =
            new TelegramSerializationAdditionalInfo(arguments.Extensions, 268435456u);
        List<IBosMonSerializable>.Enumerator enumerator = CollectTelegrams(arguments).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IBosMonSerializable current = enumerator.Current;
                string serialized = writer.Serialize(current, current.GetSerializedObjectName(additionalInfo), additionalInfo);
                // Each telegram goes out in its own RespondAsync call, which is awaited before the
                // next telegram is serialized.
                await RespondAsync(serialized, ResourceStrings.GetString(-2076577790)).ConfigureAwait(false);
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        // A serialization or write exception propagates before this line is reached, after the
        // finally block has disposed the enumerator.
        return HttpStatusCode.OK;
    }

    private void AttachTelegramHandler()
    {
        form.AddTelegramProcessedHandler(OnTelegramProcessed);
    }

    public override async Task WebsocketOpenedAsync(CancellationToken cancellationToken)
    {
        // Attached before the backlog is collected and sent, so telegrams processed in the
        // meantime are pushed by the handler while the backlog is still going out.
        AttachTelegramHandler();
        IBosMonSerializationWriter writer = SerializationWriterFactory.CreateInstance();
        GenericChannelArguments channelArguments = new GenericChannelArguments(WebSocketContext);
        arguments = channelArguments;
        TelegramSerializationAdditionalInfo additionalInfo =
            new TelegramSerializationAdditionalInfo(arguments.Extensions, 268435456u);
        List<IBosMonSerializable>.Enumerator enumerator =
            CollectTelegrams(arguments).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IBosMonSerializable current = enumerator.Current;
                string serialized = writer.Serialize(current, current.GetSerializedObjectName(additionalInfo), additionalInfo);
                await SendWebSocketAsync(serialized).ConfigureAwait(false);
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        // Sent after the full backlog and carrying the current UTC time, so the client receives it
        // after every history item.
        string liveMessage = writer.Serialize(new LiveTelegram(DateTime.UtcNow));
        await SendWebSocketAsync(liveMessage).ConfigureAwait(false);
    }

    public override async Task WebsocketClosedAsync(CancellationToken cancellationToken)
    {
        // Removes the handler added on open, so telegrams processed later are no longer pushed to
        // this socket.
        DetachTelegramHandler();
    }

    /// <summary>
    /// Runs for each processed telegram while subscribed. Because it is async void, it catches and
    /// logs every exception, so a failed serialize or send does not escape into whatever raised the
    /// event.
    /// </summary>
    private async void OnTelegramProcessed(object sender, ITelegram telegram)
    {
        try
        {
            IBosMonSerializationWriter writer = SerializationWriterFactory.CreateInstance();
            TelegramSerializationAdditionalInfo additionalInfo =
                new TelegramSerializationAdditionalInfo(arguments.Extensions, 268435456u);
            string serialized = writer.Serialize(telegram, telegram.GetSerializedObjectName(additionalInfo), additionalInfo);
            await SendWebSocketAsync(serialized).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(-2076577763), ResourceStrings.GetString(-2076577704), ex);
        }
    }

    private void DetachTelegramHandler()
    {
        // Removal matches the delegate created in AttachTelegramHandler, because delegates for the
        // same method on the same instance compare equal.
        form.RemoveTelegramProcessedHandler(OnTelegramProcessed);
    }
}
