using BosMon.Data;

namespace VehicleStatusManager
{
    /// <summary>
    /// A telegram source that raises the status telegrams of a status table (vehicle windows look it up among the
    /// telegram processor's sources).
    /// </summary>
    public interface IStatusTelegramSource : ITelegramSource
    {
    }
}
