using System;

using BosMon.Prefs;

using TelegramsEvents.Prefs;
using TelegramsEvents.Actions;

namespace TelegramsEvents
{
    /// <summary>
    /// Provides an interface to handle the alarms
    /// </summary>
    public interface IAlarmEventProcessor : BosMon.Data.Processors.IEventProcessor, IDisposable
    {
        /// <summary>
        /// The alarm events
        /// </summary>
        System.Collections.Generic.ICollection<AlarmEvent> AlarmEvents
        {
            // Only a getter is declared, so callers cannot replace the collection; whether it can
            // be changed through Add or Remove depends on the implementation.
            get;
        }

        /// <summary>
        /// Get an alarm
        /// </summary>
        /// <param name="id">The alarm id</param>
        AlarmEvent GetAlarm(int id);

        /// <summary>
        /// Tries to get the activity from the last time this alarm ocurred
        /// </summary>
        /// <param name="id">The alarm event id</param>
        /// <param name="eventActivity">The activity</param>
        bool TryGetAlarmActivity(int id, out AlarmEventActivity eventActivity);

        /// <summary>
        /// Tries to get the last alarm activity known
        /// </summary>
        /// <param name="id">The alarm event id</param>
        /// <param name="eventActivity">The alarm event activity</param>
        bool TryGetAlarmActivity<T>(int id, out T eventActivity)
            where T : AlarmEventActivity;
    }

    /// <summary>
    /// A plug interface for external action providers
    /// </summary>
    public interface ITelegramEventsPlugin
    {
        /// <summary>
        /// The return action providers
        /// </summary>
        TelegramsEvents.Actions.IActionProvider[] ActionProviders { get; }

        /// <summary>
        /// The event fires when the Event configuration has changed
        /// </summary>
        event EventHandler<AlarmsModifiedEventArgs> AlarmsModified;

        /// <summary>
        /// The telegram events that processes telegrams and executes actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void EnqueueAlarm(object sender, AlarmEventArgs args);

        /// <summary>
        /// Will contain the event that will be executed when the system process a telegram
        /// </summary>
        TelegramsEvents.Prefs.IAlarmSettings[] AlarmSettings { get; }
    }
}
