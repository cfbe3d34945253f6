/*
 * Event processor contract that is also disposable, raises RangeAlarmEvent and exposes a handler
 * collection.
 */
namespace PelneNor.RangeAlarm
{
    public interface IRangeAlarmEventProcessor : BosMon.Data.Processors.IEventProcessor, System.IDisposable
    {
        event RangeAlarmEventHandler RangeAlarmEvent;

        IRangeAlarmHandlerCollection Handlers { get; }
    }
}
