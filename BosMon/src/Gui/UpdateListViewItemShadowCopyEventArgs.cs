using System;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// Asks the handler to show Value in the ListViewItem.
	/// </summary>
	public class UpdateListViewItemShadowCopyEventArgs<T> : EventArgs
	{
		public ListViewItem ListViewItem { get; }
		public T Value { get; }

		public UpdateListViewItemShadowCopyEventArgs(ListViewItem listViewItem, T value)
		{
			this.ListViewItem = listViewItem;
			this.Value = value;
		}
	}
}
