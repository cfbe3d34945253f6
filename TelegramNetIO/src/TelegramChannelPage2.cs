/*
 * Delivers telegrams to HTTP and WebSocket channel clients in two ways: live, and replayed from
 * the telegram cache. For live delivery, Subscribe hooks OnTelegramEvent to the bridge's event
 * processor. Each incoming telegram is checked against m_telegramFilter and each context's
 * repetition setting, then serialized for that context and queued on its TxQueue. For replay,
 * GetFromCacheAsync reads TelegramCache either forward from a Since value or backward for the last
 * Num matches, and checks each telegram with DoesWantMessage. The header and footer overrides
 * choose framing text from the serializer factory's Name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BosMon.Data;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Processors;
using static BosMon.BosMonClasses;

using HttpServer;

using HttpPages.Channels;

using AddTelegramDescriptions;

sealed partial class TelegramChannelPage2 : HttpWsChannelPage<GenericChannelArguments>
{
    /// <summary>
    /// Used by both paths. Its id list restricts which source ids are considered, and its filter
    /// list is passed to ShouldISendTelegram for the per-telegram decision.
    /// </summary>
    private NotificationTemplate m_telegramFilter;

    /// <summary>
    /// Writers are created from this factory per event or per request. Its Name also selects the
    /// header and footer text.
    /// </summary>
    IBosMonSerializationWriterFactory m_serializerFactory;

    public NotificationTemplate GetFilter() { return m_telegramFilter; }

    /// <summary>
    /// Asks the generic page for all extension indexes except the long and short telegram
    /// description indexes of the AddTelegramDescriptions plugin.
    /// </summary>
    static IEnumerable<int> GetExtensionIdxsWithoutDescriptions()
    {
        return GenericChannelPage<GenericChannelArguments>.GetExtensionIdxsWithout(new int[] { AddTelegramDescriptionsPlugin.TelegramDescriptionIndex, AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex });
    }

    /// <summary>
    /// Guards the event hookup so repeated Subscribe calls add the handler only once; a second
    /// registration would enqueue every telegram twice per context.
    /// </summary>
    bool m_hooked = false;
    public void Subscribe()
    {
        if (!m_hooked)
        {
            m_hooked = true;
            TelegramBridge.GetEventProcessor().TelegramEvent += OnTelegramEvent;
        }
    }

    public void Unsubscribe()
    {
        if (m_hooked)
        {
            // The flag is cleared only after detaching, so an Unsubscribe without a prior
            // Subscribe does nothing.
            TelegramBridge.GetEventProcessor().TelegramEvent -= OnTelegramEvent;
            m_hooked = false;
        }
    }

    void OnTelegramEvent(object o, TelegramEventArgs e)
    {
        // An `as` cast, so a TelegramEventArgs carrying a different ITelegram type yields null
        // here.
        Telegram telegram = e.Telegram as Telegram;

        // filter cuts down the rest arguments
        if (!m_telegramFilter.GetIdList().Contains(telegram.SourceId))
            return;

        // created lazily, only when a telegram is to be sent
        IBosMonSerializationWriter serWriter = null;

        // cached whether to send this message
        bool? shouldISendMsg = null;

        // The per-context loop lets the repetition check and the serialization settings differ for
        // each client.
        foreach (IHttpChannelContext context in ChannelContexts)
        {
            // repeatition first
            if (context.Arugments.SendRepeatitions == false && telegram.IsFlagSet(1)) // repeatition
                continue;

            // The nullable bool makes ShouldISendTelegram run at most once per event, and only
            // when some context gets past the repetition check.
            if (shouldISendMsg == null)
                shouldISendMsg = ShouldISendTelegram(telegram, m_telegramFilter.GetFilterList());

            if (shouldISendMsg == true)
            {
                if (serWriter == null)
                {
                    serWriter = m_serializerFactory.CreateInstance();
                }

                // Built per context because NumericTags and Extensions come from each client's
                // arguments, so one telegram may serialize differently per client.
                var additionalInfo = new TelegramSerializationAdditionalInfo(context.Arugments.NumericTags, context.Arugments.Extensions);

                string outString = serWriter.Serialize(telegram, telegram.GetSerializedObjectName(additionalInfo), additionalInfo);
                // Queue the text first, then wake the context so its sender picks it up.
                context.TxQueue.Enqueue(outString);

                context.Wakeup();
            }
        }
    }

    /// <summary>
    /// The cache path's version of the live checks: the repetition flag first, then the filter
    /// list, with no caching between calls.
    /// </summary>
    bool DoesWantMessage(ITelegram telegram, IHttpChannelContext context)
    {
        // repeatition first
        if (context.Arugments.SendRepeatitions == false && (telegram.Flags & 0x1) == 1) // repeatition
            return false;

        if (ShouldISendTelegram(telegram, m_telegramFilter.GetFilterList()) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Hands CreateArguments to the context so each connection gets its own
    /// GenericChannelArguments.
    /// </summary>
    protected override WsChannelContext<GenericChannelArguments> CreateWsContext(IBosMonWebSocketListenerContext context)
    {
        return new WsChannelContext<GenericChannelArguments>(context, CreateArguments);
    }

    protected override HttpChannelContext<GenericChannelArguments> CreateHttpChannelContext(IBosMonHttpListenerContext context)
    {
        return new HttpChannelContext<GenericChannelArguments>(context, CreateArguments);
    }

    /// <summary>
    /// Empty override, so no extra request check is made here.
    /// </summary>
    protected override void CheckRequest(IBosMonHttpListenerContext context, CancellationToken cancellationToken)
    {
    }

    /// <summary>
    /// Uses a fresh writer for each call, with the same per-context tag and extension settings as
    /// the live path.
    /// </summary>
    protected override string Serialize(IHttpChannelContext context, IBosMonSerializable serializable)
    {
        TelegramSerializationAdditionalInfo additionalInfo = new TelegramSerializationAdditionalInfo(context.Arugments.NumericTags, context.Arugments.Extensions);
        return m_serializerFactory.CreateInstance().Serialize(serializable, serializable.GetSerializedObjectName(additionalInfo), additionalInfo);
    }

    protected override string GetHttpHeader(IBosMonHttpListenerContext request, IHttpChannelContext channelContext)
    {
        // The XML serializer gets an XML header that depends on whether numeric or text tags were
        // requested.
        if (m_serializerFactory != null && m_serializerFactory.Name == UrlRoutines.s_suggestedUrlParams["XML"])
            if (channelContext.Arugments.NumericTags)
                return XmlHeaderNumTags;
            else
                return XmlHeaderTxtTags;

        // A second serializer, identified by a StringTable name, also gets a header chosen by
        // NumericTags; all others fall through to the base.
        if (m_serializerFactory != null && m_serializerFactory.Name == StringTable.wa(757338682))
        {
            if (channelContext.Arugments.NumericTags)
                return StringTable.wa(757338661);
            return StringTable.wa(757338643);
        }

        return base.GetHttpHeader(request, channelContext);
    }

    /// <summary>
    /// Mirrors GetHttpHeader so that each header has a matching footer for the same serializer.
    /// </summary>
    protected override string GetHttpFooter(IBosMonHttpListenerContext request, IHttpChannelContext channelContext)
    {
        if (m_serializerFactory != null && m_serializerFactory.Name == UrlRoutines.s_suggestedUrlParams["XML"])
        {
            if (channelContext.Arugments.NumericTags)
                return XmlFooterNumTags;
            else
                return XmlFooterTxtTags;
        }

        if (m_serializerFactory != null && m_serializerFactory.Name == StringTable.wa(757338682))
        {
            return StringTable.wa(757338632);
        }

        return base.GetHttpFooter(request, channelContext);
    }

    /// <summary>
    /// Only XML gets a WebSocket header; every other serializer uses the base class.
    /// </summary>
    protected override string GetWsHeader(IBosMonHttpListenerContext request, IWsChannelContext channelContext)
    {
        if (m_serializerFactory != null && m_serializerFactory.Name == UrlRoutines.s_suggestedUrlParams["XML"])
        {
            return "<Telegrams>"; // we omit closing tag we start new XML with every new websocket message
        }

        return base.GetWsHeader(request, channelContext);
    }

    /// <summary>
    /// Bundles per-request state so ProcessAsync can be passed to TelegramCache.GetAsync as a plain
    /// callback.
    /// </summary>
    class TelegramSendContext
    {
        public TelegramChannelPage2 Page;
        public IHttpChannelContext Context;

        public IBosMonSerializationWriter Writer;
        public TelegramSerializationAdditionalInfo AdditionalInfo;

        public GetFromCacheCallback Callback;
        public CancellationToken CancellationToken;

        /// <summary>
        /// Skipped telegrams return true so reading goes on; otherwise the callback's result is
        /// returned, using the token stored at construction rather than the parameter.
        /// </summary>
        public async Task<bool> ProcessAsync(ITelegram tlg, CancellationToken cancellationToken)
        {
            if (!Page.DoesWantMessage(tlg, Context))
                return true;

            string serializedMessage = Writer.Serialize(tlg, tlg.GetSerializedObjectName(AdditionalInfo), AdditionalInfo);

            return await Callback(serializedMessage, CancellationToken).ConfigureAwait(false);
        }
    }

    class TelegramBatchCollector
    {
        public List<ITelegram> Telegrams;
        public TelegramSendContext SendContext;

        /// <summary>
        /// Gathers matches until Num is reached. For example, with Num = 3, the third add gives 3
        /// &lt; 3, which is false and stops the cache read.
        /// </summary>
        public async Task<bool> CollectAsync(ITelegram tlg, CancellationToken cancellationToken)
        {
            if (!SendContext.Page.DoesWantMessage(tlg, SendContext.Context))
                return true;

            Telegrams.Add(tlg);
            return Telegrams.Count < SendContext.Context.Arugments.Num;
        }
    }

    protected async override Task GetFromCacheAsync(IBosMonHttpListenerContext request, IHttpChannelContext channelContext, GetFromCacheCallback callback, CancellationToken cancellationToken)
    {
        TelegramSendContext messageData = new TelegramSendContext
        {
            Page = this,
            Context = channelContext,
            Callback = callback,
            CancellationToken = cancellationToken,
            AdditionalInfo = new TelegramSerializationAdditionalInfo(channelContext.Arugments.NumericTags, channelContext.Arugments.Extensions),
        };
        messageData.Writer = m_serializerFactory.CreateInstance();

        // A Since of 0 or more streams matching telegrams in forward order, each sent as it is
        // read.
        if (channelContext.Arugments.Since >= 0)
            await TelegramStorage.Cache.TelegramCache.GetAsync(channelContext.Arugments.Since, m_telegramFilter.GetIdList(), TelegramStorage.Cache.TelegramCache.ORDER.FROM_BEGINNING, messageData.ProcessAsync, messageData.CancellationToken);
        else
        {
            // With a negative Since and a Num of 0 or less, nothing is sent.
            if (channelContext.Arugments.Num > 0)
            {
                TelegramBatchCollector messageData2 = new TelegramBatchCollector
                {
                    SendContext = messageData,
                    Telegrams = new List<ITelegram>()
                };
                // Reads from the end, so the collector receives the newest telegrams first; 1000
                // is passed where the other branch passes Since.
                await TelegramStorage.Cache.TelegramCache.GetAsync(1000, m_telegramFilter.GetIdList(), TelegramStorage.Cache.TelegramCache.ORDER.FROM_END, messageData2.CollectAsync, messageData2.SendContext.CancellationToken);

                // send messages from last to first
                for (int i = messageData2.Telegrams.Count - 1; i >= 0; i--)
                {
                    // Walking the list backward sends the oldest first. For example, collected
                    // [t9, t8, t7] is sent as t7, t8, t9.
                    string serializedMessage = messageData2.SendContext.Writer.Serialize(messageData2.Telegrams[i], messageData2.Telegrams[i].GetSerializedObjectName(messageData2.SendContext.AdditionalInfo), messageData2.SendContext.AdditionalInfo);
                    await messageData2.SendContext.Callback(serializedMessage, messageData2.SendContext.CancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
