using System.Linq;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Edits a vehicle in the descriptions window; Children are the ISSIs and FMS ids the vehicle keeps.
	/// </summary>
	public class EditVehicleDescriptionControl : EditDescriptionGenericControlWithLocation
	{
		public EditVehicleDescriptionControl()
			: this(null, false)
		{
		}

		public EditVehicleDescriptionControl(VehicleDescription item, bool addressReadOnly)
			: base(item, addressReadOnly)
		{
			Children = item == null ? new IDescriptionWithParent[0] : item.Descriptions.ToArray();
		}

		public IDescriptionWithParent[] Children { get; private set; }
	}
}
