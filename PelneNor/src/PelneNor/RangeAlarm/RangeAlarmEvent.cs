namespace PelneNor.RangeAlarm
{
    public class RangeAlarmEvent
    {
        public readonly string Message;

        public RangeAlarmEvent(string message)
        {
            Message = message;
        }
    }
}
