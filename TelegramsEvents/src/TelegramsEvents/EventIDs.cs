/*
 * Groups fixed integer constants in one class so code can refer to these values by name rather
 * than by literal numbers.
 */
namespace TelegramsEvents
{
    class EventIds
    {
        public const int EXEC_ID = 1;
        public const int NETWORK_ID = 2;
        public const int PLAYSOUND_ID = 3;
        public const int RECORD_ID = 5;
        public const int WEBSERVER_ID = 6;
        public const int CREATE_TELEGRAM_ID = 7;

        /// <summary>
        /// The values skip 4 and 8, so they can't be treated as a contiguous range.
        /// </summary>
        public const int EMAIL_ID = 9;
        public const int SCREEN_ID = 10;
        public const int SPEECH_ID = 11;
        public const int RESTART_CHANNEL_ID = 12;
    }
}
