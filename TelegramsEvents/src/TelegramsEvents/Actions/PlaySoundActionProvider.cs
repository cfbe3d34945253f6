/*
 * Plays sounds as an alarm action. Each enabled execution, unless global mute is on, wraps the
 * telegram, variables and settings in an AudioPlayerItem and queues it on AudioPlayerEventList.
 * While items are queued, the provider listens to the alarm event processor's Tick. There it lets
 * the list recheck its status, and it unsubscribes again once that check reports 0 and the list is
 * empty. The list's start and stop events add or remove the audio status icon, and a Stop from
 * that icon sets a flag that clears the queue on the next tick. Init must run before the other
 * members are used, since it creates the list and the configuration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BosMon;
using BosMon.Data;
using BosMon.Prefs;
using BosMon.Gui;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Data.Telegrams;

using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using System.Diagnostics;
using Resources = TelegramsEvents.Properties.Resources;
using System.Drawing;
using AddTelegramDescriptions;
using BosMon.Data.Variables;
using BosMon.Exceptions;

namespace TelegramsEvents.Actions
{
    class PlaySoundActionProvider : ActionProvider, IActionProvider
    {
        AudioPlayerEventList m_audioPlayerEventList; 
        /// <summary>
        /// Tracks whether m_helper_Tick250ms is attached to Tick, so the handler is added at most
        /// once and removed only when attached. It is read and written only under
        /// m_tickListenerLock.
        /// </summary>
        private bool m_tickListenerRegistered = false;
        private object m_tickListenerLock = new object();

        private PlaySoundConfiguration m_configuration;
        /// <summary>
        /// Static, so all instances share one form reference, and each Init overwrites it with the
        /// host's main form.
        /// </summary>
        private static Form m_mainForm;
        /// <summary>
        /// Set by the status icon's Stop event and reset by the tick handler after it empties the
        /// queue, so a stop request takes effect on the next tick rather than at once.
        /// </summary>
        private bool m_stopAudioPlayer = false;

        public PlaySoundActionProvider()
        { }

        public int ActionId
        {
            get { return 3; }
        }

        public string Name
        {
            get { return "Sound abspielen"; }
        }

        public string Description
        {
            get { return "Sound abspielen"; }
        }

        public string Category
        {
            get { return "Audio"; }
        }

        public Image Image
        {
            get { return Resources.brand_awareness_24x24; }
        }

        public static Form MainFrm
        {
            get { return PlaySoundActionProvider.m_mainForm; }
        }

        public override void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
        {
            base.Init(storage,plugin);
            
            m_configuration = new PlaySoundConfiguration(storage);

            m_audioPlayerEventList = new AudioPlayerEventList(this);
            m_audioPlayerEventList.AudioPlaybackStartEvent += new AudioPlaybackStartEventHandler(OnAudioPlaybackStartEvent);
            m_audioPlayerEventList.AudioPlaybackStopEvent += new AudioPlaybackStopEventHandler(OnAudioPlaybackStopEvent);

            m_mainForm = EventsPlugin.PluginHost.GetMainFrm();

           
            TelegramsEventsHelper.GetInstance().AudioStatusIcon.Stop += OnAudioStatusIconStop;
        }

        void OnAudioStatusIconStop(object sender, EventArgs e)
        {
            m_stopAudioPlayer = true;
        }

        void OnAudioPlaybackStopEvent(object sender, AudioPlayerEventArgs e)
        {
            try
            {
                // Failures while updating the icon are logged and swallowed, so they never
                // propagate back into the audio list that raised the event.
                TelegramsEventsHelper.GetInstance().AudioStatusIcon.Remove();
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, "TelegramsEvents", "AudioStop", ex);
            }
        }

        void OnAudioPlaybackStartEvent(object sender, AudioPlayerEventArgs e)
        {
            try
            {
                BosMon.Instance.Host.AddMessage(MessageType.Protocol, "Wiedergabe von " + e.filename + " gestartet.");

                TelegramsEventsHelper.GetInstance().AudioStatusIcon.Add();
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, "TelegramsEvents", "AudioStart", ex);
            }
        }

        public DialogResult EditAction(PlaySoundSettings settings)
        {
            EditPlaySoundActionDlg dlg = new EditPlaySoundActionDlg(this, settings);
            return dlg.ShowDialog();
        }

        public DialogResult EditAction(IActionSettings item)
        {
            PlaySoundSettings settings = item as PlaySoundSettings;
            // Settings of another type are rejected with BosMonArgumentException instead of being
            // cast.
            if (settings == null) throw new BosMonArgumentException();

            return EditAction(settings);
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            return new PlaySoundSettings(this);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new PlaySoundSettings(this, storage);
        }

        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            // Unlike EditAction, this casts directly, so settings of another type throw
            // InvalidCastException.
            PlaySoundSettings settings = (PlaySoundSettings)actionSettings;
            if (settings.Enabled == true)
            {
                // With global mute on, nothing is queued and no tick listener is added.
                if (TelegramsEventsHelper.GetInstance().Configuration.Mute == false)
                {
                    System.Diagnostics.Debug.WriteLine("PlaySoundActionProvider::ExecuteAction() Enqeueing Audio Item");

                    ITelegram telegram = args.GetAdditionalData<ITelegram>();
                    IVariablesCollection vars = args.GetAdditionalData<IVariablesCollection>();

                    AudioPlayerItem myItem = new AudioPlayerItem(settings.Id, telegram, vars, settings);
                    // Registration and Add happen under one lock, so RemoveTickListenerIfEmpty,
                    // which takes the same lock, cannot unsubscribe between them and leave the new
                    // item without ticks. The nested lock inside AddTickListenerIfNotRegistered
                    // re-enters because this thread already holds it.
                    lock (m_tickListenerLock)
                    {
                        AddTickListenerIfNotRegistered();
                        m_audioPlayerEventList.Add(myItem);
                    }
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
            lock(m_tickListenerLock)
            {
                if (m_tickListenerRegistered == true)
                {
                    // Unsubscribes only when the queue is empty, so a list still holding items
                    // keeps receiving ticks.
                    if (m_audioPlayerEventList.Count == 0)
                    {
                        TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= m_helper_Tick250ms;
                        m_tickListenerRegistered = false;
                    }
                }
            }
        }

        void m_helper_Tick250ms(object sender, EventArgs e)
        {
            if(m_stopAudioPlayer == true)
            {
                // Stopp angefordert
                m_audioPlayerEventList.Clear();
                m_stopAudioPlayer = false;
            }
            // A RecheckStatus result of 0 only triggers the removal attempt, which still checks
            // Count under the lock before detaching.
            if (m_audioPlayerEventList.RecheckStatus() == 0) RemoveTickListenerIfEmpty();
        }
    }
}
