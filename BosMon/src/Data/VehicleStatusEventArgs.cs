using BosMon.Exceptions;
using BosMon.Data.Telegrams;

namespace BosMon.Data
{
    /// <summary>
    /// Event argument to indicate that a given <see cref="IVehicleWithStatus"/> has received a
    /// <see cref="StatusTelegram"/>.
    /// </summary>
    public class VehicleStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// If set to <c>true</c> the assignment of the status to the vehicle is cancelled. Initially <c>false</c>.
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// the given vehicle
        /// </summary>
        public readonly IVehicleWithStatus Item;

        /// <summary>
        /// the current status of <see cref="Item"/>
        /// </summary>
        public readonly StatusTelegram Status;

        /// <summary>
        /// Creates a new <see cref="VehicleStatusEventArgs"/>.
        /// </summary>
        /// <param name="item">the the given vehicle</param>
        /// <param name="status">the current status of <see cref="Item"/></param>
        public VehicleStatusEventArgs(IVehicleWithStatus item, StatusTelegram status)
        {
            Item = item ?? throw new BosMonArgumentNullException(nameof(item));
            Status = status ?? throw new BosMonArgumentNullException(nameof(status));
            // Handlers set Cancel to true to stop the status from being assigned to the vehicle;
            // it starts as false for every event.
            Cancel = false;
        }
    }
}
