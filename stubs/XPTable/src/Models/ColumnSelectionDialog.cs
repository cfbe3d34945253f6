// XPTable stand-in (see README, "XPTable"): no copy holds the dialog that the header context menu's "Select Columns..."
// opens; written from that caller: a list of the column model's columns, ticked where shown.
using System.Windows.Forms;

namespace XPTable.Models
{
	public sealed class ColumnSelectionDialog : Form
	{
		private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
		private ColumnModel columnModel;

		public ColumnSelectionDialog()
		{
			Text = "Select Columns";
			Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			Controls.Add(list);
			Controls.Add(ok);
			AcceptButton = ok;
		}

		public void SetColumnModel(ColumnModel columnModel)
		{
			this.columnModel = columnModel;
			list.Items.Clear();
			for (int i = 0; i < columnModel.Columns.Count; i++)
				list.Items.Add(columnModel.Columns[i].Text, columnModel.Columns[i].Visible);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK && columnModel != null)
				for (int i = 0; i < list.Items.Count; i++)
					columnModel.Columns[i].Visible = list.GetItemChecked(i);
			base.OnFormClosed(e);
		}
	}
}
