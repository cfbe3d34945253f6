using System;

namespace TelegramsEvents
{
    /// <summary>
    /// Event data for the AlarmsModified event
    /// </summary>
    public class AlarmsModifiedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor is private, so Empty is the only instance; handlers get no detail about
        /// which alarms changed.
        /// </summary>
        private AlarmsModifiedEventArgs()
        {
        }

        /// <summary>
        /// An empty event args instance
        /// </summary>
        public static readonly AlarmsModifiedEventArgs Empty = new AlarmsModifiedEventArgs();
    }
}
