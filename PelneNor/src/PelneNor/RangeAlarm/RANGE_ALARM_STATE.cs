namespace PelneNor.RangeAlarm
{
    /// <summary>
    /// Specifies the different alarm states of a range alarm
    /// </summary>
    public enum RANGE_ALARM_STATE
    {
        /// <summary>
        /// No error state
        /// </summary>
        Ok,

        /// <summary>
        /// Error State
        /// </summary>
        Failed,

        /// <summary>
        /// Unknown state
        /// </summary>
        Unknown,

        /// <summary>
        /// No range alarm
        /// </summary>
        None,
    }
}
