using System;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Control to edit an FMS vehicle id (eight hex characters); its texts are those of the vehicle
	/// it stands for, so the new item carries a vehicle with the edited texts.
	/// </summary>
	public class EditFmsFzgDescriptionControl : EditDescriptionRecordsControl
	{
		private readonly VehicleDescription vehicle;

		public EditFmsFzgDescriptionControl(FmsFzgDescription item, bool addressReadOnly)
			: base(item, addressReadOnly)
		{
			vehicle = item?.Parent;
			numberTBox.MaxLength = 8;
			helpProvider.SetHelpString(numberTBox, EditDescriptionRecordsHelpTexts.FmsFzgDescriptionControlNumberTBox);
			m_useLocation = true;
		}

		public override void CreateNewItem()
		{
			base.CreateNewItem();
			string number = (string)numberTBox.Tag;
			m_item = new FmsFzgDescription(number, new VehicleDescription(vehicle?.Address ?? number, locationTBox.Text, vehicle?.Site, vehicle?.VehicleType,
				shortDescrTBox.Text, longDescrTBox.Text, vehicle?.ExternalId, vehicle?.Icon, vehicle?.Occupancy ?? default(VehicleDescription.OCCUPANCY),
				vehicle?.BaseCoordinates ?? default(BosMon.Data.Location.GeoCoordinates), vehicle?.TagIds, null));
		}

		protected override string CompleteAddress(string s)
		{
			return string.IsNullOrEmpty(s) ? s : s.ToUpperInvariant().PadLeft(8, '0');
		}

		protected override bool IsAddressValid(string address)
		{
			return FmsFzgDescription.IsAddressValid(address);
		}

		protected override string GetFormattedAddress(string s)
		{
			return FmsFzgDescription.GetFormattedAddress(s);
		}

		protected override bool IsAddressKeyAllowed(char keyChar)
		{
			return CharClassifier.IsHexDigit(keyChar) || Char.IsControl(keyChar);
		}

		public FmsFzgDescription Item { get { return (FmsFzgDescription)m_item; } }
	}
}
