/*
 * Action provider that runs an external program when an alarm fires. ExecuteAction turns enabled
 * settings into ExecItem objects and queues them in an ExecEventList. While items are pending, the
 * provider is subscribed to the alarm processor's Tick event, and each tick asks the list to start
 * due items and prune finished ones. Once the list reports zero items the handler unsubscribes
 * again; m_tickListenerLock keeps the subscription and its flag in step.
 */
using System;
using System.Diagnostics;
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
    class ExecActionProvider : ActionProvider, IActionProvider
    {
        private ExecEventList m_eventList = null;
        private Object m_tickListenerLock = new Object();
        /// <summary>
        /// True while m_helper_Tick250ms is attached to the Tick event. It only changes under
        /// m_tickListenerLock, so the handler is never attached twice.
        /// </summary>
        private Boolean m_tickListenerRegistered = false;

        /// <summary>
        /// Evaluated once when the provider is constructed. Without a user license, ExecuteAction
        /// returns without doing anything.
        /// </summary>
        private readonly Boolean m_hasUserLicense = Instance.Host.GetRegistrationData().HasUserLicense;

        public ExecActionProvider()
            : base()
        {
            m_eventList = new ExecEventList(this);
        }

        public string Name
        {
            get
            {
                return "Programm ausführen";
            }
        }

        public string Description
        {
            get
            {
                return "Programm ausführen";
            }
        }

        public string Category
        {
            get
            {
                return "Lokal";
            }
        }

        public Image Image
        {
            get
            {
                return Properties.Resources.cmd;
            }
        }

        public DialogResult EditAction(ExecSettings settings)
        {
            ThrowExceptionIfNotInitialized();

            EditExecAlarmActionDlg dlg = new EditExecAlarmActionDlg(this, settings);
            return dlg.ShowDialog();
        }

        /// <summary>
        /// Dispatches to the typed overload. Null or settings of any other type make the as-cast
        /// yield null, which throws BosMonArgumentException.
        /// </summary>
        public DialogResult EditAction(IActionSettings item)
        {
            ThrowExceptionIfNotInitialized();

            ExecSettings settings = item as ExecSettings;
            if (settings == null) throw new BosMonArgumentException();

            return EditAction(settings);
        }

        /// <summary>
        /// The alarm settings are not used; the new ExecSettings is bound to this provider.
        /// </summary>
        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            ThrowExceptionIfNotInitialized();

            return new ExecSettings(this);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            ThrowExceptionIfNotInitialized();

            return new ExecSettings(this, storage);
        }

        public int ActionId
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Telegram and variables come from the event arguments' additional data. The ExecItem
        /// constructor substitutes the variables into the command line, so substitution happens at
        /// enqueue time, not at launch. The cast throws InvalidCastException for settings of
        /// another type.
        /// </summary>
        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            if (!m_hasUserLicense) return;

            if (actionSettings.Enabled)
            {
                Debug.WriteLine("ExecActionProvider::ExecuteAction() Enqeueing Item");

                ITelegram telegram = args.GetAdditionalData<ITelegram>();
                IVariablesCollection vars = args.GetAdditionalData<IVariablesCollection>();

                ExecSettings settings = (ExecSettings)actionSettings;
                ExecItem item = new ExecItem(settings.Id, telegram, vars, settings);

                // Subscribing before adding gives a delayed item a tick that can start it later.
                AddTickListenerIfNotRegistered();

                m_eventList.Add(item);
            }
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
                // Count is re-read under the lock, so the handler stays attached whenever the list
                // is not empty at this point.
                if (m_tickListenerRegistered && m_eventList.Count == 0)
                {
                    TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= m_helper_Tick250ms;
                    m_tickListenerRegistered = false;
                }
            }
        }

        /// <summary>
        /// Unsubscription is only attempted when RecheckStatus reports that no items remain.
        /// </summary>
        private void m_helper_Tick250ms(object sender, EventArgs e)
        {
            if (m_eventList.RecheckStatus() == 0)
                RemoveTickListenerIfEmpty();
        }
    }
}
