/*
 * When an alarm fires, this action builds a new telegram from a stored template and submits it to
 * the host's telegram event processor under the configured channel id. Init must run first,
 * because it looks up the processor; until then ExecuteAction does nothing. ExecuteAction copies
 * the template's fields, substitutes the alarm's variables into the message text, stamps each new
 * telegram with a timestamp from the processor, dispatches it and writes a protocol line. Editing,
 * creating and loading the settings go through CreateTelegramSettings and its dialog.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using System;
using System.Windows.Forms;
using Resources = TelegramsEvents.Properties.Resources;

namespace TelegramsEvents
{
    namespace Actions
    {
        internal class CreateTelegramActionProvider : ActionProvider, IActionProvider
        {
            /// <summary>
            /// Null until Init resolves it by name; ExecuteAction treats null as nothing to do.
            /// </summary>
            private ITelegramEventProcessor m_eventProcessor = null;

            public CreateTelegramActionProvider()
            {
            }

            /// <summary>
            /// Constant numeric id of this action type, distinct from the 9 used by the e-mail
            /// action.
            /// </summary>
            public int ActionId
            {
                get
                {
                    return 7;
                }
            }
            public string Name
            {
                get
                {
                    return "Telegramm generieren";
                }
            }
            public string Description
            {
                get
                {
                    return "Telegramm generieren";
                }
            }
            public string Category
            {
                get
                {
                    return "Lokal";
                }
            }
            public System.Drawing.Image Image
            {
                get
                {
                    return Resources.move_group_24x24;
                }
            }

            public override void Init(BosMon.Prefs.IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
            {
                base.Init(storage, plugin);

                m_eventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
            }

            public DialogResult EditAction(CreateTelegramSettings settings)
            {
                var dlg = new EditCreateTelegramActionDlg(this, settings);
                return dlg.ShowDialog();
            }
            /// <summary>
            /// Settings of any other type throw an exception instead of opening a dialog.
            /// </summary>
            public DialogResult EditAction(IActionSettings item)
            {
                var createTelItem = item as CreateTelegramSettings;
                if (createTelItem == null)
                    throw new BosMonArgumentException();

                return EditAction(createTelItem);
            }

            public IActionSettings CreateAction(IAlarmSettings alarmSettings)
            {
                return new CreateTelegramSettings(this, alarmSettings);
            }
            public IActionSettings ReadAction(IAlarmSettings alarmSettings, BosMon.Prefs.IBosMonConfigurationStorage storage)
            {
                return new CreateTelegramSettings(this, alarmSettings, storage);
            }

            public void ExecuteAction(IActionSettings alarmSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
            {
                CreateTelegramSettings cts = (CreateTelegramSettings)alarmSettings;
                ITelegramSource src;

                // Skipped without a message when the action is disabled, has no template telegram,
                // has no processor from Init, or the processor has no source with the configured
                // channel id.
                if ((!cts.Enabled) || (cts.Telegram == null) || (m_eventProcessor == null) || (!m_eventProcessor.Sources.TryGetValue(cts.ChanId, out src)))
                    return;

                ITelegram tel = args.GetAdditionalData<ITelegram>();
                IVariablesCollection variables = args.GetAdditionalData<IVariablesCollection>();

                try
                {
                    ITelegram nt = null;
                    // Only template types 2, 3 and 5 are handled; any other type generates nothing
                    // and writes no protocol line.
                    switch (cts.Telegram.Type)
                    {
                        case 2:
                            {
                                FmsTelegram fmstel = cts.Telegram as FmsTelegram;
                                // Bit value 2 is added to the template flags when the message is
                                // not empty. For example, flags 1 with message text become 3,
                                // while flags 1 with an empty message stay 1.
                                nt = new FmsTelegram(m_eventProcessor.GetUniqueTimestamp(), fmstel.Address, fmstel.Status, fmstel.Info, fmstel.Flags | (string.IsNullOrEmpty(fmstel.Message) ? 0u : 2u), cts.ChanId, variables.ReplaceVariables(fmstel.Message), null);
                                m_eventProcessor.NewEvent(this, new TelegramEventArgs(nt));
                                EventsPlugin.PluginHost.ProtocolMessage("FMS Telegramm mit Adresse " + fmstel.GetFormattedValue() + " generiert.");
                                break;
                            }
                        case 3:
                            {
                                PocsagTelegram pocsag = cts.Telegram as PocsagTelegram;
                                // The flags are copied unchanged; only the message gets its
                                // variables substituted.
                                nt = new PocsagTelegram(m_eventProcessor.GetUniqueTimestamp(), pocsag.Address, variables.ReplaceVariables(pocsag.Message), pocsag.Func, pocsag.Flags, cts.ChanId, null);
                                m_eventProcessor.NewEvent(this, new TelegramEventArgs(nt));
                                EventsPlugin.PluginHost.ProtocolMessage("Pocsag Telegramm mit Adresse " + pocsag.GetFormattedValue() + " generiert.");
                                break;
                            }
                        case 5:
                            {
                                ZveiDtmfTelegram zvei = cts.Telegram as ZveiDtmfTelegram;
                                // One template yields two telegrams. The first is a plain ZVEI
                                // telegram with bit value 2 cleared, so flags 3 become 1. The
                                // second is the ZVEI/DTMF telegram with the original flags and the
                                // DTMF tone. Each one gets its own timestamp.
                                nt = new ZveiTelegram(m_eventProcessor.GetUniqueTimestamp(), zvei.Address, zvei.Flags & ~2u, cts.ChanId, null);
                                m_eventProcessor.NewEvent(this, new TelegramEventArgs(nt));

                                nt = new ZveiDtmfTelegram(m_eventProcessor.GetUniqueTimestamp(), zvei.Address, zvei.DtmfTone, zvei.Flags, cts.ChanId, null);
                                m_eventProcessor.NewEvent(this, new TelegramEventArgs(nt));

                                EventsPlugin.PluginHost.ProtocolMessage("ZVEI Telegramm mit Adresse " + zvei.GetFormattedValue() + " generiert.");
                                break;
                            }
                    }
                }
                catch(Exception ex)
                {
                    // A failure while building or dispatching goes to the protocol instead of
                    // reaching the alarm processing; a telegram dispatched before the failure
                    // stays dispatched.
                    EventsPlugin.PluginHost.ProtocolMessage("Konnte Telegramm nicht generieren: " + ex.Message);
                }
            }
        }
    }
}
