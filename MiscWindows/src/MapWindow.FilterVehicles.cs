using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Processors;
using BosMon.Gui;

internal sealed partial class MapWindow
{
	/// <summary>
	/// Fills the vehicle filter list with the vehicles that can be placed on the map (missing in the source; called
	/// after the vehicle and tag lists change). Without the status or position processor the list stays empty.
	/// </summary>
	private void InitializeFilterVehicles(BosMonFilterListControl filterList, ListView tagsList)
	{
		var statusProcessor = BosMon.Instance.Host.GetEventProcessor<IVehicleStatusEventProcessor>(string.Empty);
		var positionProcessor = BosMon.Instance.Host.GetEventProcessor<IPositionEventProcessor>(string.Empty);
		if (statusProcessor == null || positionProcessor == null)
		{
			filterList.Items = null;
			return;
		}
		filterList.Items = GetVehicleWithStatus(statusProcessor, positionProcessor)
			.Select(vehicle => new ListViewItem(vehicle.Address) { Tag = vehicle }).ToArray();
	}
}
