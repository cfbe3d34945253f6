/*
 * Immutable record of one pending mail action. The event variables, a description, the mail
 * settings and the triggering telegram are fixed in the constructor and only exposed through
 * read-only properties. None of them is null-checked, so readers get exactly what the caller
 * passed in.
 */
using  TelegramsEvents.Prefs;

using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

namespace TelegramsEvents.Actions
{
    class EMailActionQueueItem
    {
        public IVariablesCollection EventVariables
        {
            get
            {
                return m_eventVariables;
            }
        }
        private EMailSettings m_settings;
        private ITelegram m_telegram;
        private string m_description;
        private IVariablesCollection m_eventVariables;

        public EMailSettings EMailSettings
        {
            get
            {
                return m_settings;
            }
        }

        public ITelegram Telegram
        {
            get
            {
                return m_telegram;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }
        }

        public EMailActionQueueItem(IVariablesCollection variables, string description, EMailSettings settings, ITelegram telegram)
        {
            m_eventVariables = variables;
            m_description = description;
            m_settings = settings;
            m_telegram = telegram;
        }
    }
}
