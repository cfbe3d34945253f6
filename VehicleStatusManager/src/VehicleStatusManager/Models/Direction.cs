namespace VehicleStatusManager.Models
{
    /// <summary>
    /// Represents a direction of status information
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// The status information is provided on the train
        /// </summary>
        FromVehicle,

        /// <summary>
        /// The status information is provided outside the train
        /// </summary>
        ToVehicle
    }
}
