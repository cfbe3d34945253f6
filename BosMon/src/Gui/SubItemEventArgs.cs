using System;
using System.Windows.Forms;

namespace BosMon.Gui {
	/// <summary>
	/// Handler signature for events that carry a sub item in SubItemEventArgs.
	/// </summary>
	public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);
	/// <summary>
	/// Ending an edit uses its own args type, SubItemEndEditingEventArgs.
	/// </summary>
	public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);

	/// <summary>
	/// Names a sub item (column) of a list view row.
	/// </summary>
	public class SubItemEventArgs : EventArgs {
		public ListViewItem Item { get; }
		public int SubItem { get; }

		public SubItemEventArgs(ListViewItem item, int subItem) {
			this.Item = item;
			this.SubItem = subItem;
		}
	}
}
