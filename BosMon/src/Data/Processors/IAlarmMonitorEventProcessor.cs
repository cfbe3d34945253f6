/*
 * An event processor that takes alarm monitor messages through NewEvent, has an AlarmMonitorEvent,
 * and exposes the current action, telegram and variables.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

namespace BosMon.Data.Processors
{
    public delegate void AlarmMonitorEventHandler(object sender, AlarmMonitorMessageEventArgs e);

    public interface IAlarmMonitorEventProcessor : IEventProcessor
    {
        void NewEvent(object sender, AlarmMonitorMessageEventArgs e);

        event AlarmMonitorEventHandler AlarmMonitorEvent;

        ALARM_MONITOR_ACTION CurrentAction { get; }

        ITelegram CurrentTelegram { get; }

        IVariablesCollection CurrentVariables { get; }
    }
}
