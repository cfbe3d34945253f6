using BosMon.Data.Descriptions;

namespace VehicleStatusManager
{
    public enum StorageState
    {
        None,

        Running,

        Loading,

        Storing,

        // name callers use for the same state
        Importing = Loading
    }

    /// <summary>
    /// A single FMS status message with its time, code and direction.
    /// </summary>
    public interface IFmsStatusItem
    {
        /// <summary>
        /// Returns the Unix timestamp of the item.
        /// </summary>
        long Timestamp { get; }

        /// <summary>
        /// Returns the status of the item.
        /// </summary>
        byte Status { get; }

        /// <summary>
        /// Returns the BZ of the item.
        /// </summary>
        byte Info { get; }

        /// <summary>
        /// Returns a custom flag field of the item.
        /// </summary>
        uint Flags { get; set; }

        /// <summary>
        /// Gets the direction identified by the interface.
        /// </summary>
        /// <returns>Returns the direction.</returns>
        Models.Direction GetDirection();

        /// <summary>
        /// Gets the description of the item
        /// </summary>
        FmsStatusDescription Description { get; }
    }
}
