using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Telegrams;

namespace PelneNor.RangeAlarm
{
    /// <summary>
    /// Specifies all function to handle telegram range alarms
    /// </summary>
    public interface IRangeAlarmHandler
    {
        /// <summary>
        /// Occurs, when a telegram has timout condition
        /// </summary>
        event RangeAlarmEventHandler RangeAlarmEvent;

        /// <summary>
        /// POCSAG addresses to check
        /// </summary>
        string[] Addresses { get; }

        /// <summary>
        /// getts the timout value
        /// </summary>
        int AlarmTimeout { get; }

        /// <summary>
        /// getts the number of telegrams to reset the timeout
        /// </summary>
        int NumTelegramsForSuccess { get; }

        /// <summary>
        /// Gets the actual alarm state
        /// </summary>
        RANGE_ALARM_STATE AlarmState { get; }

        /// <summary>
        /// Gets the telegram source id
        /// </summary>
        int TelegramSourceId { get; }

        /// <summary>
        ///  Gets the monitored source returned from bosmon
        /// </summary>
        /// <returns></returns>
        IMonitoredSource GetMonitoredSource();

        /// <summary>
        /// Safely tries to get the monitored source
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:ungenutzte Parameter entfernen", Justification = "<Pending>")]
        bool TryGetMonitoredSource(out IMonitoredSource source);

        /// <summary>
        ///  Gets the telegram source returned from bosmon
        /// </summary>
        /// <returns></returns>
        ITelegramSource GetTelegramSource();

        /// <summary>
        /// Safely tries to get the telegram source
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:ungenutzte Parameter entfernen", Justification = "<Pending>")]
        bool TryGetTelegramSource(out ITelegramSource source);

        /// <summary>
        /// Starts the timer
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the timeout
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets the monitored source id
        /// </summary>
        int MonitoredSourceId { get; }

        /// <summary>
        /// Supply a telegram to the class
        /// </summary>
        /// <param name="telegram"></param>
        void AddTelegram(ITelegram telegram);
    }
}
