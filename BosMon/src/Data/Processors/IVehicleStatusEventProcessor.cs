namespace BosMon.Data.Processors {
	/// <summary>
	/// Vehicles with their status; PreStatusChangedEvent is raised before a status is applied
	/// (handlers may cancel it), StatusChangedEvent after the vehicle changed.
	/// </summary>
	public interface IVehicleStatusEventProcessor : IEventProcessor {
		event VehicleStatusEvenHandler PreStatusChangedEvent;
		event VehicleStatusEvenHandler StatusChangedEvent;

		IVehicleWithStatus GetVehicle(string address);

		IVehicleWithStatus[] GetVehicles();
	}
}
