/*
 * Adds history lookups to vehicles by asking TelegramCache for status-type telegrams filtered by
 * the vehicle's address; results arrive through the supplied callback and the returned task is the
 * one the cache returns.
 */
using BosMon.Data;
using System.Threading;
using System.Threading.Tasks;
using TelegramStorage.Cache;
using VehicleStatusManager.Models;

namespace VehicleStatusManager.Models
{
    public static class VehicleWithStatusExtension
    {
        /// <summary>
        /// Restricts the cache query to status telegrams.
        /// </summary>
        public const int STATUS_TELEGRAM = BosMon.Data.Telegrams.StatusTelegram.TYPE_STATUS;

        /// <summary>
        /// The overloads differ only in the second parameter's type: an int asks for a number of
        /// telegrams, a long for those since a time, so RetrieveHistoryAsync(10, ...) picks the
        /// count form and 10L the since form.
        /// </summary>
        public static Task RetrieveHistoryAsync(this VehicleWithStatus vehicleWithStatus, int num, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync cb, CancellationToken cancellationToken)
        {
            return TelegramCache.GetAsync(num, order, cb, cancellationToken, null, STATUS_TELEGRAM, vehicleWithStatus.Address);
        }

        public static Task RetrieveHistoryAsync(this VehicleWithStatus vehicleWithStatus, long since, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync cb, CancellationToken cancellationToken)
        {
            return TelegramCache.GetAsync(since, order, cb, cancellationToken, null, STATUS_TELEGRAM, vehicleWithStatus.Address);
        }

        public static Task RetrieveHistoryAsync(this IVehicleWithStatus vehicleWithStatus, int num, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync cb, CancellationToken cancellationToken)
        {
            return TelegramCache.GetAsync(num, order, cb, cancellationToken, null, STATUS_TELEGRAM, vehicleWithStatus.Address);
        }

        public static Task RetrieveHistoryAsync(this IVehicleWithStatus vehicleWithStatus, long since, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync cb, CancellationToken cancellationToken)
        {
            return TelegramCache.GetAsync(since, order, cb, cancellationToken, null, STATUS_TELEGRAM, vehicleWithStatus.Address);
        }
    }
}
