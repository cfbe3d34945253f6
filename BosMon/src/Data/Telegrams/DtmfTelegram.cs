using System;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Represents a DTMF telegram
    /// </summary>
    public sealed class DtmfTelegram : Telegram
    {
        /// <summary>
        /// Describes the A tone marking an alarm
        /// </summary>
        public const string FIREALARM = "a";

        /// <summary>
        /// Describes the B tone marking an alarm
        /// </summary>
        public const string TESTALARM = "b";

        /// <summary>
        /// Describes the C tone marking an alarm
        /// </summary>
        public const string CIVIL1ALARM = "c";

        /// <summary>
        /// Describes the D tone marking an alarm
        /// </summary>
        public const string CIVIL2ALARM = "d";

        /// <summary>
        /// Describes the E tone marking an alarm
        /// </summary>
        public const string CIVIL3ALARM = "e";

        /// <summary>
        /// Type code returned by Type for every DTMF telegram; values stored or compared elsewhere
        /// rely on it staying 4.
        /// </summary>
        public const int TYPE_DTMF = 4;

        /// <summary>
        /// Creates a new instance of the DtmfTelegram class
        /// </summary>
        /// <param name="foundTime">The time this telegram was found</param>
        /// <param name="value">The content of the telegram (=DTMF sequence)</param>
        /// <param name="flags">The flags associated with the telegram</param>
        /// <param name="sourceHashCode">The hashcode of the source that received this telegram</param>
        /// <param name="tag">Custom data object associated with this telegram</param>
        public DtmfTelegram(Int64 foundTime, string value, uint flags, int sourceHashCode, Object tag)
            : base(foundTime, value, flags, sourceHashCode, tag)
        {

        }

        /// <summary>
        /// Gets the type of the telegram
        /// </summary>
        public override int Type
        {
            // Constant per class, so callers can tell telegram kinds apart by this number without
            // type checks.
            get
            {
                return TYPE_DTMF;
            }
        }
    }
}
