namespace FmsStatusStorage
{
    internal sealed partial class ConfigurationSettings
    {
        /// <summary>
        /// Which status changes are sent on as telegrams (stored as "UpdateCorrectStateForEvents"): bit 2 those
        /// received, bit 1 those sent. The settings page names the same bits Popup and Sound.
        /// </summary>
        [System.Flags]
        public enum NotificationMode
        {
            MissedEventsOnly = 1,
            NewEventsOnly = 2,
            Sound = MissedEventsOnly,
            Popup = NewEventsOnly,
            PopupAndSound = MissedEventsOnly | NewEventsOnly
        }
    }
}
