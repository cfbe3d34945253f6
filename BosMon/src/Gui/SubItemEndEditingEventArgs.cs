using System.Windows.Forms;

namespace BosMon.Gui {
	/// <summary>
	/// Ends editing a sub item; Cancel keeps the old text.
	/// </summary>
	public class SubItemEndEditingEventArgs : SubItemEventArgs {
		public string DisplayText { get; set; }
		public bool Cancel { get; set; }

		public SubItemEndEditingEventArgs(ListViewItem item, int subItem, string displayText, bool cancel)
			: base(item, subItem) {
			this.DisplayText = displayText;
			this.Cancel = cancel;
		}
	}
}
