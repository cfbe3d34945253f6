using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>The ZVEI description of a telegram, as the telegram's extension page shows it.</summary>
	public class ZveiTelegramExtensionControl : EditDescriptionGenericControl<ZveiDescription>
	{
		public ZveiTelegramExtensionControl(ZveiDescription item, bool addressReadOnly)
			: base(item, addressReadOnly, true, (address, location, shortText, longText) => new ZveiDescription(address, location, shortText, longText))
		{
		}
	}
}
