using BosMon.Data.Telegrams;

namespace PelneNor.RangeAlarm
{
    /// <summary>
    /// Represents the method that handles range alarm events
    /// </summary>
    public delegate void RangeAlarmEventHandler(object sender, RangeAlarmEventArgs e);
}
