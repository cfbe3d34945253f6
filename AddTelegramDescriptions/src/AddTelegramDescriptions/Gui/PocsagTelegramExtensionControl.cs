using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>The POCSAG address description of a telegram, as the telegram's extension page shows it.</summary>
	public class PocsagTelegramExtensionControl : EditDescriptionGenericControl<PocsagAddressDescription>
	{
		public PocsagTelegramExtensionControl(PocsagAddressDescription item)
			: base(item, true, true, (address, location, shortText, longText) => new PocsagAddressDescription(address, location, shortText, longText))
		{
		}
	}
}
