using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>A TETRA ISSI description (its OPTA kept), as the telegram's extension page and the ISSI list edit it.</summary>
	public class TetraIssiExtensionControl : EditDescriptionGenericControl<TetraIssiDescription>
	{
		public TetraIssiExtensionControl(TetraIssiDescription item, bool addressReadOnly)
			: base(item, addressReadOnly, true, (address, location, shortText, longText) => new TetraIssiDescription(address, item?.Opta, location, shortText, longText))
		{
		}
	}
}
