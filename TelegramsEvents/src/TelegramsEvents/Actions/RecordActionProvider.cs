/*
 * Records audio as an alarm action, keeping one WaveRecordItem per settings Id in
 * WaveRecordEventList. The first execution for an Id creates and adds an item. A later execution
 * while that item is still listed restarts it only if RecordRetrigger is set; otherwise it is
 * ignored. While items exist, the provider listens to the alarm event processor's Tick, lets the
 * list recheck its status there, and unsubscribes once that check reports 0 and the list is empty.
 * Init must run first, since it creates the list.
 */
using System;
using BosMon;
using BosMon.Data;
using BosMon.Prefs;
using BosMon.Gui;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Data.Telegrams;

using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using System.Windows.Forms;
using System.Diagnostics;
using Resources = TelegramsEvents.Properties.Resources;
using System.Drawing;
using AddTelegramDescriptions;
using BosMon.Data.Variables;
using BosMon.Exceptions;

namespace TelegramsEvents.Actions
{
    class RecordActionProvider : ActionProvider, IActionProvider
    {
        private WaveRecordEventList m_eventList;
        /// <summary>
        /// True while m_helper_Tick250ms is attached to Tick. Guarded by m_tickListenerLock, so the
        /// handler is attached once and detached only when attached.
        /// </summary>
        private bool m_tickListenerRegistered = false;
        private Object m_tickListenerLock = new Object();

        public RecordActionProvider()
        {
        }

        public int ActionId
        {
            get { return 5; }
        }

        public string Name
        {
            get { return "Audio aufnehmen"; }
        }

        public string Description
        {
            get { return "Audio aufnehmen"; }
        }

        public string Category
        {
            get { return "Audio"; }
        }

        public Image Image
        {
            get { return Resources.mic_24x24 ; }
        }

        public override void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
        {
            base.Init(storage, plugin);
            
            m_eventList = new WaveRecordEventList(this);
        }

        public System.Windows.Forms.DialogResult EditAction(RecordSettings settings)
        {
            EditRecordActionDlg dlg = new EditRecordActionDlg(this, settings);
            return dlg.ShowDialog();
        }

        public System.Windows.Forms.DialogResult EditAction(IActionSettings item)
        {
            RecordSettings settings = item as RecordSettings;
            // Rejects settings of another type with BosMonArgumentException.
            if (settings == null) throw new BosMonArgumentException();

            return EditAction(settings);
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            return new RecordSettings(this);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new RecordSettings(this, storage);
        }

        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            // Enabled is read through the interface before the cast, so a disabled action of
            // another settings type returns without error.
            if (actionSettings.Enabled == true)
            {
                ITelegram telegram = args.GetAdditionalData<ITelegram>();
                IVariablesCollection vars = args.GetAdditionalData<IVariablesCollection>();

                RecordSettings settings = (RecordSettings)actionSettings;
                WaveRecordItem myItem;
                // An Id already in the list means an item from an earlier alarm for the same
                // action is still being tracked.
                if (m_eventList.TryGetValue(settings.Id, out myItem))
                {
                    if (settings.RecordRetrigger)
                    {
                        Debug.WriteLine("RecordActionProvider::ExecuteAction() Retriggering Record Item");
                        // The listener is registered before the item is retriggered or added, so
                        // the tick handler will recheck it.
                        AddTickListenerIfNotRegistered();
                        m_eventList.Retrigger(myItem);
                    }
                }
                else
                {
                    Debug.WriteLine("RecordActionProvider::ExecuteAction() Enqeueing Record Item");

                    myItem = new WaveRecordItem(settings.Id, vars, telegram, settings);
                    AddTickListenerIfNotRegistered();
                    m_eventList.Add(myItem);
                }
            }
        }

        private void AddTickListenerIfNotRegistered()
        {
            lock (m_tickListenerLock)
            {
                if (m_tickListenerRegistered == false)
                {
                    TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick += new EventHandler<EventArgs>(m_helper_Tick250ms);
                    m_tickListenerRegistered = true;
                }
            }
        }

        private void RemoveTickListenerIfEmpty()
        {
            lock (m_tickListenerLock)
            {
                if (m_tickListenerRegistered == true)
                {
                    // Count is checked under the lock, so a RecheckStatus result of 0 alone never
                    // detaches the handler while items remain.
                    if (m_eventList.Count == 0)
                    {
                        TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= m_helper_Tick250ms;
                        m_tickListenerRegistered = false;
                    }
                }
            }
        }


        void m_helper_Tick250ms(object sender, EventArgs e)
        {
            // Runs on each Tick while registered, letting the list update its items.
            if (m_eventList.RecheckStatus() == 0) RemoveTickListenerIfEmpty();
        }
    }
}
