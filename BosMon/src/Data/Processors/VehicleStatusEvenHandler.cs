/*
 * Declares the handler signature for events that carry VehicleStatusEventArgs, along with their
 * sender.
 */
namespace BosMon.Data.Processors {
	public delegate void VehicleStatusEvenHandler(object sender, VehicleStatusEventArgs e);
}
