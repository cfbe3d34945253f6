/*
 * Action provider that sends alarm telegrams to a remote receiver over the network. ExecuteAction
 * checks the license, the telegram and the enabled state, and picks a JSON or XML serializer from
 * the configured format. It then packs host, port, URL, users, variables and telegram into a
 * NetworkEventItem and hands it to NetworkEventList, which starts the transfer. A Tick handler
 * stays attached while RecheckStatus reports items and is detached when it returns zero;
 * m_tickListenerLock guards this.
 */
using System;
using System.Windows.Forms;

using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;

using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using TelegramsEvents.Utils;

using Properties = TelegramsEvents.Properties;
using System.Drawing;

namespace TelegramsEvents.Actions
{
    class NetworkActionProvider : ActionProvider, IActionProvider
    {
        private NetworkEventList m_eventList = null;
        private Object m_tickListenerLock = new Object();
        private Boolean m_tickListenerRegistered = false;

        /// <summary>
        /// Read once at construction. Without a user license, no network event is ever queued.
        /// </summary>
        private readonly Boolean m_hasUserLicense = Instance.Host.GetRegistrationData().HasUserLicense;

        public NetworkActionProvider()
            : base()
        {
            m_eventList = new NetworkEventList(this);
        }

        public int ActionId
        {
            get
            {
                return 2;
            }
        }

        public string Name
        {
            get
            {
                return "Netzwerkereignis";
            }
        }

        public string Description
        {
            get
            {
                return "Netzwerkereignis";
            }
        }

        public string Category
        {
            get
            {
                return "Netzwerk";
            }
        }

        public Image Image
        {
            get
            {
                return Properties.Resources.settings_ethernet_24x24;
            }
        }

        public DialogResult EditAction(NetworkSettings settings)
        {
            ThrowExceptionIfNotInitialized();

            EditNetworkAlarmActionDlg dlg = new EditNetworkAlarmActionDlg(this, settings);
            return dlg.ShowDialog();
        }

        /// <summary>
        /// Null and settings of other providers throw BosMonArgumentException before any dialog
        /// opens.
        /// </summary>
        public DialogResult EditAction(IActionSettings item)
        {
            ThrowExceptionIfNotInitialized();

            NetworkSettings settings = item as NetworkSettings;
            if (settings == null) throw new BosMonArgumentException();

            return EditAction(settings);
        }

        /// <summary>
        /// alarmSettings is ignored; the new settings belong to this provider.
        /// </summary>
        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            ThrowExceptionIfNotInitialized();

            return new NetworkSettings(this);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new NetworkSettings(this, storage);
        }

        /// <summary>
        /// alarmEvent is not used. description becomes the item's Name, which both serialization
        /// layouts write as the name field.
        /// </summary>
        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            if (!m_hasUserLicense) return;

            ITelegram telegram = args.GetAdditionalData<ITelegram>();
            IVariablesCollection vars = args.GetAdditionalData<IVariablesCollection>();

            NetworkSettings settings = (NetworkSettings)actionSettings;

            // Both serialization layouts read from the telegram, so events without one are dropped
            // here.
            if (telegram == null)
                return;

            if (!settings.Enabled)
                return;

            System.Diagnostics.Debug.WriteLine("NetworkActionProvider::ExecuteAction() Enqeueing Item");

            // Users are split on commas only, without trimming, so "a, b" gives "a" and " b". An
            // empty setting leaves Users null, and then no user fields are written.
            String[] users = string.IsNullOrEmpty(settings.NetworkUser) ? null : settings.NetworkUser.Split(',');

            BosMon.Data.Serialization.IBosMonSerializationWriterFactory serializationFactory;
            // Only WEB_FULL_JSON uses JSON. Every other format gets the XML writer with the
            // NO_SPACE empty-element option.
            if (settings.NetworkFormat == NETWORK_EVENT_FORMAT.WEB_FULL_JSON)
                serializationFactory = new BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory();
            else
                serializationFactory = new BosMon.Data.Serialization.BosMonXmlSerializationWriterFactory(BosMon.Data.Serialization.BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.NO_SPACE);
                
            NetworkEventItem item = new NetworkEventItem(settings.Id, serializationFactory)
            {
                Format = settings.NetworkFormat,
                HostName = settings.NetworkHostname,
                Url = settings.NetworkUrl,
                Port = settings.NetworkPort,
                UseSSL = settings.UseSSL,
                Users = users,
                Variables = vars,
                Telegram = telegram,
                Name = description
            };

            // Attached before the item is added, so ticks drive the list's RecheckStatus.
            AddTickListenerIfNotRegistered();

            m_eventList.Add(item);
        }

        private void AddTickListenerIfNotRegistered()
        {
            lock (m_tickListenerLock)
            {
                if (!m_tickListenerRegistered)
                {
                    TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick += m_helper_Tick250ms;
                    m_tickListenerRegistered = true;
                }
            }
        }

        private void RemoveTickListenerIfEmpty()
        {
            lock (m_tickListenerLock)
            {
                if (m_tickListenerRegistered && m_eventList.Count == 0)
                {
                    TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= m_helper_Tick250ms;
                    m_tickListenerRegistered = false;
                }
            }
        }

        /// <summary>
        /// Detaching is only attempted when RecheckStatus reports an empty list.
        /// </summary>
        private void m_helper_Tick250ms(object sender, EventArgs e)
        {
            if (m_eventList.RecheckStatus() == 0)
                RemoveTickListenerIfEmpty();
        }
    }
}
