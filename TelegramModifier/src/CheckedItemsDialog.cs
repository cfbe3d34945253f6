using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Lets the user tick the items to take (export or import).
/// </summary>
internal sealed class CheckedItemsDialog : Form {
	private readonly CheckedListBox list = new CheckedListBox();

	/// <param name="items">the items to offer</param>
	/// <param name="checkAll">true to tick every item at first</param>
	public CheckedItemsDialog(object[] items, bool checkAll)
		: this(items, checkAll ? items : new object[0], checkAll) {
	}

	/// <param name="items">the items to offer</param>
	/// <param name="checkedItems">the items ticked at first</param>
	/// <param name="checkAll">true to tick every item at first</param>
	public CheckedItemsDialog(object[] items, object[] checkedItems, bool checkAll) {
		Text = "Select modifiers";
		StartPosition = FormStartPosition.CenterParent;
		ClientSize = new System.Drawing.Size(360, 300);
		list.Dock = DockStyle.Fill;
		list.CheckOnClick = true;
		foreach (object item in items)
			list.Items.Add(item, checkAll || checkedItems.Contains(item));
		Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
		Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
		Controls.Add(list);
		Controls.Add(ok);
		Controls.Add(cancel);
		AcceptButton = ok;
		CancelButton = cancel;
	}

	/// <summary>
	/// Returns the ticked items in list order
	/// </summary>
	public object[] GetCheckedItems() {
		return list.CheckedItems.Cast<object>().ToArray();
	}
}
