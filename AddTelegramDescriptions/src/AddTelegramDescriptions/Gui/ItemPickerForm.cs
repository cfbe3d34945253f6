using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Shows the records read from an import file, all ticked; GetItems returns the ticked ones.
	/// </summary>
	public class ItemPickerForm : Form
	{
		private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

		public ItemPickerForm()
		{
			StartPosition = FormStartPosition.CenterParent;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel });
			buttons.Controls.Add(ok);
			Controls.Add(list);
			Controls.Add(buttons);
			AcceptButton = ok;
			ClientSize = new System.Drawing.Size(600, 400);
		}

		internal void SetItems(List<IRecord> items)
		{
			list.Items.Clear();
			foreach (IRecord item in items)
				list.Items.Add(item, true);
		}

		internal List<IRecord> GetItems()
		{
			return list.CheckedItems.Cast<IRecord>().ToList();
		}
	}
}
