/*
 * Holds the previous and current RANGE_ALARM_STATE, both readonly; note that the constructor takes
 * the previous state first.
 */
namespace PelneNor.RangeAlarm
{
    public class RangeAlarmEventArgs
    {
        #region Fields

        public readonly RANGE_ALARM_STATE State;
        
        public readonly RANGE_ALARM_STATE LastState;
        
        #endregion

        #region Ctors

        public RangeAlarmEventArgs(RANGE_ALARM_STATE lastState, RANGE_ALARM_STATE state)
        {
            LastState = lastState;
            State = state;
        }

        #endregion
    }
}
