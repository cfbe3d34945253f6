using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Edits a vehicle's address, location, short and long description; the vehicle's other values
	/// (site, type, external id, icon, occupancy, base coordinates, tags) are kept.
	/// </summary>
	public class EditDescriptionGenericControlWithLocation : EditDescriptionGenericControl<VehicleDescription>
	{
		public EditDescriptionGenericControlWithLocation(VehicleDescription item, bool addressReadOnly)
			: base(item, addressReadOnly, true, (address, location, shortText, longText) => new VehicleDescription(address, location,
				item?.Site, item?.VehicleType, shortText, longText, item?.ExternalId, item?.Icon,
				item?.Occupancy ?? default(VehicleDescription.OCCUPANCY), item?.BaseCoordinates ?? default(BosMon.Data.Location.GeoCoordinates), item?.TagIds, null))
		{
		}
	}
}
