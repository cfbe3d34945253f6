using System;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>Control to edit a ZVEI description (five digits, with location).</summary>
	public class EditZveiDescriptionControl : EditDescriptionRecordsControl
	{
		public EditZveiDescriptionControl(ZveiDescription item, bool addressReadOnly)
			: base(item, addressReadOnly)
		{
			numberTBox.MaxLength = 5;
			helpProvider.SetHelpString(numberTBox, EditDescriptionRecordsHelpTexts.ZveiDescriptionControlNumberTBox);
			m_useLocation = true;
		}

		public override void CreateNewItem()
		{
			base.CreateNewItem();
			m_item = new ZveiDescription((string)numberTBox.Tag, locationTBox.Text, shortDescrTBox.Text, longDescrTBox.Text);
		}

		protected override string CompleteAddress(string s)
		{
			return string.IsNullOrEmpty(s) ? s : s.PadLeft(5, '0');
		}

		protected override bool IsAddressValid(string address)
		{
			return ZveiDescription.IsAddressValid(address);
		}

		protected override string GetFormattedAddress(string s)
		{
			return ZveiDescription.GetFormattedAddress(s);
		}

		protected override bool IsAddressKeyAllowed(char keyChar)
		{
			return Char.IsDigit(keyChar) || Char.IsControl(keyChar);
		}

		public ZveiDescription Item { get { return (ZveiDescription)m_item; } }
	}
}
