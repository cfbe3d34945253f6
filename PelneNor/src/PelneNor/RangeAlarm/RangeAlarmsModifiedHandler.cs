/*
 * Describes a notification that a range alarm handler was added or removed: the args carry the
 * kind of change and the handler, and the delegate gives the listener signature.
 */
namespace PelneNor.RangeAlarm
{
    public enum RANGE_ALARMS_MODIFIED_TYPE
    {
        Add,
        Remove,
    }

    public class RangeAlarmsModifiedEventArgs 
    {
        public readonly RANGE_ALARMS_MODIFIED_TYPE EventType;
        public readonly IRangeAlarmHandler Handler;

        public RangeAlarmsModifiedEventArgs(RANGE_ALARMS_MODIFIED_TYPE eventType, IRangeAlarmHandler handler)
        {
            EventType = eventType;
            Handler = handler;
        }
    }

    public delegate void RangeAlarmsModifiedHandler(object sender, RangeAlarmsModifiedEventArgs e);
}
