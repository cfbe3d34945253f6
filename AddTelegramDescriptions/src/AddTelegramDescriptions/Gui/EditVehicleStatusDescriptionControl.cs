using System.Collections.Generic;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Edits a status: address, direction, short and long description; type, colours and the
	/// assigned ISSI/GSSI entries (ProxyItems) are kept.
	/// </summary>
	public class EditVehicleStatusDescriptionControl : EditDescriptionGenericControl<StatusDescription>
	{
		private readonly ComboBox directionBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };

		public EditVehicleStatusDescriptionControl()
			: this(null, false)
		{
		}

		public EditVehicleStatusDescriptionControl(StatusDescription item, bool addressReadOnly)
			: base(item, addressReadOnly, false, null)
		{
			directionBox.Items.AddRange(new object[] { StatusDescription.DIRECTION.FromVehicle, StatusDescription.DIRECTION.ToVehicle });
			directionBox.SelectedItem = item != null ? item.Direction : StatusDescription.DIRECTION.FromVehicle;
			directionBox.SelectedIndexChanged += (s, e) => SetModified();
			AddRow("Richtung", directionBox);
			ProxyItems = item == null ? new IDescriptionWithParent[0] : item.Descriptions;
			original = item;
		}

		private readonly StatusDescription original;

		public IReadOnlyList<IDescriptionWithParent> ProxyItems { get; private set; }

		public override void SaveIntoNewItem()
		{
			Item = new StatusDescription(AddressBox.Text, (StatusDescription.DIRECTION)directionBox.SelectedItem,
				original?.StatusType ?? default(StatusDescription.STATUS_TYPE), ShortBox.Text, LongBox.Text,
				original?.ForeColor ?? System.Drawing.Color.Empty, original?.BackColor ?? System.Drawing.Color.Empty, null);
		}
	}
}
