/*
 * Turns a stored telegram template into a new telegram and feeds it into the host's telegram event
 * processor under a named source. Init looks up that processor once. ExecuteAction returns
 * silently if the action is disabled, has no template, the processor is missing or the source name
 * is unknown. Otherwise it builds a fresh telegram of the template's type with a new unique
 * timestamp and the message variables replaced. Each injected telegram is reported in the
 * protocol, and any exception is reported there instead of being thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Variables;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;
using BosMon.Log;
using BosMon.Prefs;
using TelegramsEvents;

internal sealed class TelegramGenerationActionProvider : ActionProvider
{
    public int ActionId
    {
        get { return 7; }
    }

    public string Name
    {
        get { return StringResolver.GetString(-1844663222); }
    }

    public string Description
    {
        get { return StringResolver.GetString(-1844663222); }
    }

    public string Category
    {
        get { return StringResolver.GetString(-1844663185); }
    }

    public System.Drawing.Image Image
    {
        get { return ActionIcons.GetTelegramImage(); }
    }

    public DialogResult ShowTelegramDialog(ObservableTelegramItem action)
    {
        TelegramEditDialog form = new TelegramEditDialog(this, action);
        return form.ShowDialog();
    }

	/// <summary>
	/// Only ObservableTelegramItem settings are accepted; anything else, including null, raises
	/// BosMonArgumentException.
	/// </summary>
	public DialogResult EditAction(IActionSettings action)
    {
        ObservableTelegramItem ea = action as ObservableTelegramItem;

        if (ea == null)
			throw new BosMonArgumentException();
		
		return ShowTelegramDialog(ea);
    }
	
	public IActionSettings CreateAction(IAlarmSettings alarm)
	{
		return new ObservableTelegramItem(this, alarm);
    }

	public IActionSettings ReadAction(IAlarmSettings alarm,IBosMonConfigurationStorage store)
	{
		return new ObservableTelegramItem(this, alarm, store);
    }

	public override void Init(IBosMonConfigurationStorage config, TelegramsEvents.TelegramsEventsPlugin plugin)
	{
		base.Init(config, plugin);
		// Must run before ExecuteAction; while telegramQueue is null, every action is ignored.
		telegramQueue = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(StringResolver.GetString(-1844663197));
	}

    private BosMon.Data.Processors.ITelegramEventProcessor telegramQueue;

    public void ExecuteAction(IActionSettings settings, AlarmEvent alarm, string key, AlarmEventArgs args)
    {

        // A direct cast, so settings from another provider throw InvalidCastException before any
        // check runs.
        ObservableTelegramItem action = (ObservableTelegramItem)settings;

        if (!action.Enabled)
            return;

        if (action.GetTelegram() == null)
            return;

        if (this.telegramQueue == null)
            return;

        ITelegramSource source;

        // The source must already be known to the processor. It is looked up by the name stored in
        // the action, and that name is also written into the new telegram.
        if (!this.telegramQueue.Sources.TryGetValue(action.GetSourceName(), out source))
            return;

        ITelegram t = args.GetAdditionalData<ITelegram>();
        IVariablesCollection vc = args.GetAdditionalData<IVariablesCollection>();

        try
        {
            ITelegram send = null;
            switch (action.GetTelegram().Type)
            {
                case TelegramType.Fms:
                    FmsTelegram fms = action.GetTelegram() as FmsTelegram;

                    // Bit value 2 is added to the flags whenever the template has a non-empty
                    // message. For example, flags 0 with message "abc" become 2, while an empty or
                    // null message leaves them unchanged.
                    send = new FmsTelegram(Instance.Host.GetUniqueTimestamp(), fms.Address,
                        fms.Status, fms.Info,
                        fms.Flags | (((fms.Message != null) && (fms.Message.Length > 0)) ? 2u : 0u),
                        action.GetSourceName(),
                        vc.ReplaceVariables(fms.Message),
                        null
                    );

                    this.telegramQueue.NewEvent(this, new BosMon.Data.TelegramEventArgs(send));
                    // The protocol line shows the template's formatted value, so replaced
                    // variables do not appear in it.
                    EventsPlugin.PluginHost.ProtocolMessage(StringResolver.GetString(-1844663290) + fms.GetFormattedValue() + StringResolver.GetString(-1844663259));
                    break;
                case TelegramType.Pocsag:
                    PocsagTelegram pocsag = action.GetTelegram() as PocsagTelegram;

                    send = new PocsagTelegram(Instance.Host.GetUniqueTimestamp(),
                        pocsag.Address,
                        vc.ReplaceVariables(pocsag.Message),
						pocsag.Func,
						pocsag.Flags,
						action.GetSourceName(),
						null
					);

                    this.telegramQueue.NewEvent(this, new BosMon.Data.TelegramEventArgs(send));
                    EventsPlugin.PluginHost.ProtocolMessage(StringResolver.GetString(-1844663085) + pocsag.GetFormattedValue() + StringResolver.GetString(-1844663259));

					break;
                case TelegramType.ZveiDtmf:
                    ZveiDtmfTelegram zveidtmf = action.GetTelegram() as ZveiDtmfTelegram;

                    // A ZVEI-DTMF template yields two events. First comes a plain ZVEI telegram
                    // with bit value 2 cleared from its flags (3 becomes 1). Then comes the
                    // ZVEI-DTMF telegram with the original flags, each with its own unique
                    // timestamp.
                    ZveiTelegram zv = new ZveiTelegram(Instance.Host.GetUniqueTimestamp(), zveidtmf.Address,
                        zveidtmf.Flags & ~2u, action.GetSourceName(), null);

                    this.telegramQueue.NewEvent(this, new BosMon.Data.TelegramEventArgs(zv));

                    ZveiDtmfTelegram zveidt = new ZveiDtmfTelegram(Instance.Host.GetUniqueTimestamp(),
                        zveidtmf.Address, zveidtmf.DtmfTone, zveidtmf.Flags,
                        action.GetSourceName(), null
                    );

                    this.telegramQueue.NewEvent(this, new BosMon.Data.TelegramEventArgs(zveidt));
                    EventsPlugin.PluginHost.ProtocolMessage(StringResolver.GetString(-1844663057) + zveidtmf.GetFormattedValue() + StringResolver.GetString(-1844663259));
					
					break;
				// Other telegram types inject nothing and write no protocol line.
				default:
					break;
            }
        }
        catch (Exception exc)
        {
            // Exceptions are reported only as a protocol message and are not rethrown to the
            // caller.
            EventsPlugin.PluginHost.ProtocolMessage(StringResolver.GetString(-1844663155) + exc.Message);
        }
    }
}
