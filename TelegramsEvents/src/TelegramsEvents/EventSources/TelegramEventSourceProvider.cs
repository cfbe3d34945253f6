/*
 * Subscribes to the host's telegram event processor and turns each incoming telegram into alarms.
 * Every configured alarm setting is checked in turn, and an alarm is queued on the helper's alarm
 * processor for each setting that passes. Init must run before any telegram is handled, because
 * the processor it fetches is also used to look up channel names. Dispose detaches the handler
 * again. GetMessage builds the alarm text from the telegram's description extension. The variables
 * collection is built at most once per telegram and is shared by every alarm raised for it.
 */
using System;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Processors;
using BosMon.Data.Descriptions;
using BosMon.Data.Variables;
using AddTelegramDescriptions;
using TelegramFilter.Filter;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.EventSources
{
    class TelegramEventSourceProvider : IDisposable
    {
        private TelegramsEventsHelper m_helper;
        private ITelegramEventProcessor m_telegramEventProcessor;

        /// <summary>
        /// Makes repeated Dispose calls detach the handler only once.
        /// </summary>
        private bool m_isDisposed = false;

        public TelegramEventSourceProvider(TelegramsEventsHelper helper)
        {
            m_helper = helper;
        }

        public void Init()
        {
            RegisterEventHandler();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose passes true, which detaches the handler; with false the object is only marked as
        /// disposed.
        /// </summary>
        private void Dispose(bool dispose)
        {
            if (!m_isDisposed)
            {
                if (dispose)
                {
                    UnregisterEventHandler();
                }
                m_isDisposed = true;
            }
        }

        private void RegisterEventHandler()
        {
            // The processor is looked up by the name "TelegramEventProcessor", and the field stays
            // null until Init runs.
            m_telegramEventProcessor = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(
                "TelegramEventProcessor");
            m_telegramEventProcessor.TelegramEvent +=
                new TelegramEventHandler(OnNewTelegram);
        }

        private void UnregisterEventHandler()
        {
            // Skips the detach when Init never ran and no processor was fetched.
            if (m_telegramEventProcessor != null)
                m_telegramEventProcessor.TelegramEvent -=
                    new TelegramEventHandler(OnNewTelegram);
        }

        /// <summary>
        /// Falls back to an empty string when the telegram's SourceId is not among the processor's
        /// sources.
        /// </summary>
        private string GetChannelName(ITelegram telegram)
        {
            if (m_telegramEventProcessor.Sources.TryGetValue(telegram.SourceId, out ITelegramSource source))
            {
                return source.SourceDescription;
            }
            return "";
        }

        /// <summary>
        /// Builds a label from LongDescription, then ShortDescription, then GetFormattedValue, and
        /// for POCSAG and FMS appends ": " and a detail. Example: a POCSAG telegram with an empty
        /// long description, a short description "X" and message "Test" yields "X: Test".
        /// </summary>
        public static string GetMessage(ITelegram telegram)
        {
            string message = "";
            // A null slot gives a null description, while an object that is not an IDescription
            // throws InvalidCastException on the cast.
            IDescription description = (IDescription)(telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]);
            if (telegram is PocsagTelegram pocsag)
            {
                if (description != null)
                {
                    if (!String.IsNullOrEmpty(description.LongDescription))
                        message = description.LongDescription;
                    else if (!String.IsNullOrEmpty(description.ShortDescription))
                        message = description.ShortDescription;
                    else
                        message = pocsag.GetFormattedValue();
                }
                else
                {
                    message = pocsag.GetFormattedValue();
                }
                message = message + ": " + pocsag.Message;
            }
            else
                if (telegram is FmsTelegram fms)
            {
                // FMS uses the description only when it is a VehicleWithStatusDescription. Any
                // other description type falls through to the plain formatted value.
                if (description is VehicleWithStatusDescription fmsDescription)
                {
                    if (!String.IsNullOrEmpty(fmsDescription.LongDescription))
                        message = fmsDescription.LongDescription;
                    else if (!String.IsNullOrEmpty(fmsDescription.ShortDescription))
                        message = fmsDescription.ShortDescription;
                    else
                        message = fms.GetFormattedValue();
                    // When flag 2u is set, the telegram's Message text is appended instead of any
                    // status text.
                    if (fms.IsFlagSet(2u))
                    {
                        message = message + ": " + fms.Message;
                    }
                    else
                    if (fmsDescription.StatusDescription != null)
                    {
                        // The status label follows the same long, short, fallback order as the
                        // vehicle label. Without a text, the raw status is printed in hex, so
                        // status 10 gives "Status A".
                        if (!String.IsNullOrEmpty(fmsDescription.StatusDescription.LongDescription))
                            message = message + ": " + fmsDescription.StatusDescription.LongDescription;
                        else if (!String.IsNullOrEmpty(fmsDescription.StatusDescription.ShortDescription))
                            message = message + ": " + fmsDescription.StatusDescription.ShortDescription;
                        else
                            message = message + ": Status " + fms.Status.ToString("X");
                    }
                    else
                        message = message + ": Status " + fms.Status.ToString("X");
                }
                else
                {
                    if(fms.IsFlagSet(2u))
                        message = fms.GetFormattedValue() + ": " + fms.Message;
                    else
                        message = fms.GetFormattedValue() + ": Status " + fms.Status.ToString("X");
                }
            }
            else
            {
                // Other telegram types get only the label, with no message or status appended.
                if (description != null)
                {
                    if (!String.IsNullOrEmpty(description.LongDescription))
                        message = description.LongDescription;
                    else if (!String.IsNullOrEmpty(description.ShortDescription))
                        message = description.ShortDescription;
                    else
                        message = telegram.GetFormattedValue();
                }
                else
                {
                    message = telegram.GetFormattedValue();
                }
            }
            return message;
        }

        /// <summary>
        /// Checks run from cheapest to most specific: telegram flags and type first, then each
        /// setting's enable flag, time filter, channel list and filter list.
        /// </summary>
        private void OnNewTelegram(object sender, TelegramEventArgs e)
        {
            if (e.Telegram.IsFlagSet(1u))
                return; // Telegramm empfangen, also keine Echo-Telegramme bearbeiten
            if (e.Telegram.IsFlagSet(268435456u))
                return; // Telegramm im Medien-Stream, also auch hier keine Alarmierung

            if(e.Telegram is ZveiTelegram)
                return; // ZVEI nicht mehr beachten - auch wenn noch dekodiert wird

            // Die Variablen werden nur wenn nötig erstellt
            IVariablesCollection variables = null;

            var alarmSettings = m_helper.Configuration.AlarmSettings;
            // Each setting is evaluated on its own, so one telegram can queue several alarms.
            foreach (AlarmSettings settings in alarmSettings)
            {
                if (!settings.Enabled)
                    continue; // abgeschaltet

                if (settings.EnableTimeFilters)
                {
                    // Filter für Uhrzeiten aktiv
                    var timefilter = settings.RestrictTimesFilterItems.MatchingFilterItem(e.Telegram);
                    // A time filter passes only when an item matches and that item is not negated.
                    // When nothing matches, the setting is skipped as well.
                    if (timefilter == null || timefilter.Negated)
                    {
                        continue; // außerhalb des angegegebenen Zeitbereichs
                    }
                }

                if (settings.EnableLimitChannels)
                {
                    // nur einige erlaubte Kanäle
                    int[] allowedSources = settings.ChannelList;
                    // An enabled channel limit with a null list skips the setting.
                    if (allowedSources == null || Array.IndexOf(allowedSources, e.Telegram.SourceId) < 0)
                    {
                        continue; // dieser Kanal nicht gestattet
                    }
                }

                TelegramFilter.Filter.FilterList.MATCH match = settings.FilterItems.Matching(e.Telegram);
                // Only the NEGATIVE_NEUTRAL and NEGATIVE_POSITIVE results go on to raise an alarm.
                // Every other MATCH value skips the setting.
                if (match != FilterList.MATCH.NEGATIVE_NEUTRAL &&
                    match != FilterList.MATCH.NEGATIVE_POSITIVE)
                {
                    continue; // nicht positiv
                }

                // Built on the first setting that passes, so GetMessage and GetChannelName are
                // never called for telegrams that raise no alarm. The Timestamp is passed to
                // DateTime as ticks.
                if (variables == null)
                {
                    variables = new RootContainerVariablesCollection(
                        e.Telegram,
                        new DateTime(e.Telegram.Timestamp),
                        GetMessage(e.Telegram),
                        GetChannelName(e.Telegram));
                }

                // Alarm auslösen
                m_helper.AlarmEventProcessor.EnqueueAlarm(this,
                    new AlarmEventArgs(
                        settings, new object[] { variables, e.Telegram }));
            }
        }
    }
}
