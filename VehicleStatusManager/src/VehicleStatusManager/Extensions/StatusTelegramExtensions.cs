using BosMon.Data.Telegrams;
using static BosMon.Data.Descriptions.StatusDescription;

namespace VehicleStatusManager.Extensions
{
    /// <summary>
    /// Extensions to the Status telegram class
    /// </summary>
    public static class StatusTelegramExtensions
    {
        /// <summary>
        /// Returns the status type
        /// </summary>
        public static STATUS_TYPE GetStatusType(this StatusTelegram statusTelegram)
        {
            // The "is" pattern fails when the entry is absent-as-null or of another type, so
            // either case falls through to UNKNOWN.
            if (statusTelegram.Extensions["VehicleWithStatus"] is BosMon.Data.Descriptions.VehicleWithStatusDescription statusDescr)
            {
                // A description can be attached without a status description.
                if (statusDescr.StatusDescription != null)
                    return statusDescr.StatusDescription.StatusType;
            }

            return STATUS_TYPE.UNKNOWN;
        }
    }
}
