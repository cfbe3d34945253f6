/*
 * Represents one configured channel as a telegram source whose input arrives over HTTP. Open
 * creates two pages under the channel's name, one with an XML writer and one with a JSON writer.
 * It subscribes to their TelegramReceived events and registers them with the bridge's main
 * handler. Telegrams from either page are re-raised to this source's subscribers with the channel
 * as sender. Close unregisters and unsubscribes the pages and sets the state back to
 * Uninitialized.
 */
using System;

using BosMon.Data.Serialization;
using BosMon.Data;
using TelegramNetIO.InChannel;

internal sealed class MonitoredChannel : TelegramSourceBase, IConnectionController
{
    private readonly ConfigurationTemplate _template;
    private readonly TelegramSourceProvider _provider;
    private TelegramChannelPage[] _httphandlers;

    public MonitoredChannel(TelegramBridge bridge, ConfigurationTemplate template, TelegramSourceProvider provider) : base(bridge)
    {
        if (provider == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        _provider = provider;

        if (template == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        _template = template;
        // The channel is enabled as soon as it is constructed, before Open has created any pages.
        SetEnabled(true);
    }

    public ConfigItem GetConfiguration()
    {
        return _template;
    }

    public override ITelegramInputProvider Provider => _provider;

    /// <summary>
    /// Id and MonitoredSourceId both come from the template's uid.
    /// </summary>
    public override int Id => _template.GetUid();

    public override string Description => GetConfiguration().GetLabel();

    public override string SourceDescription => GetConfiguration().GetLabel() + StringTable.wa(757340921);

    public override string MonitoredSourceName => GetConfiguration().GetLabel();

    public override string MonitoredSourceGroupName => StringTable.wa(757349927);

    public override int MonitoredSourceId => _template.GetUid();

    public override void Open()
    {
        // Both pages share the same template and provider and differ only in path suffix and
        // serialization writer.
        _httphandlers = new TelegramChannelPage[]
        {
            new TelegramChannelPage(GetBridge(), _template, StringTable.wa(757343999) + _template.GetName() + StringTable.wa(757340907), new BosMonXmlSerializationWriterFactory(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.PREFIX_AND_SUFFIX), _provider),
            new TelegramChannelPage(GetBridge(), _template, StringTable.wa(757343999) + _template.GetName() + StringTable.wa(757340892), new BosMonJsonSerializationWriterFactory(false, 0), _provider)
        };

        foreach (TelegramChannelPage httphandler in _httphandlers)
        {
            httphandler.TelegramReceived += Telegrams_CreatedTelegram;
            httphandler.RegisterHttpHandler(GetBridge().GetMainHttpHandler());
        }

        // The state becomes Completed only after both pages are subscribed and registered, and
        // listeners are then notified with the same state.
        SetChannelState(InChannelState.Completed);
        RaiseChannelStateChanged(this, InChannelState.Completed);
    }

    private void Telegrams_CreatedTelegram(object sender, TelegramEventArgs2 e)
    {
        // Copying the delegate to a local before the null check keeps a subscriber that detaches
        // concurrently from causing a null call.
        EventHandler<TelegramEventArgs2> handler = telegramHandler;
        if (handler != null)
            handler(this, e);
    }

    public override void Close()
    {
        // Close may run without a prior Open, when no pages exist yet.
        if (_httphandlers != null)
        {
            foreach (TelegramChannelPage httphandler in _httphandlers)
            {
                httphandler.UnregisterHttpHandler();
                httphandler.TelegramReceived -= Telegrams_CreatedTelegram;
            }
        }
        // The state drops to Uninitialized and is announced whether or not any pages existed.
        SetChannelState(InChannelState.Uninitialized);
        RaiseChannelStateChanged(this, InChannelState.Uninitialized);
    }
}
