using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// Records additions, edits and removals made through a list view without touching the shown
	/// values: each row keeps its original value and its modified value until the caller applies
	/// them (enumerate the items and ask IsAdded, IsModified, IsRemoved).
	/// </summary>
	public class ListViewShadowCopy<T> : IEnumerable<ListViewShadowCopy<T>.Item>
	{
		public class Item
		{
			internal ListViewItem ListViewItem;
			internal bool Removed;

			public T Original { get; internal set; }
			public T Modified { get; internal set; }

			/// <summary>
			/// The value the row shows: the modified one if any, else the original.
			/// </summary>
			public T Current => this.Modified != null ? this.Modified : this.Original;

			public bool IsAdded() => !this.Removed && this.Original == null && this.Modified != null;

			public bool IsModified() => !this.Removed && this.Original != null && this.Modified != null;

			public bool IsRemoved() => this.Removed && this.Original != null;
		}

		private readonly ListView m_listView;
		private readonly List<Item> m_items = new List<Item>();

		/// <summary>
		/// Raised whenever a row must show a new value (on Add and Modify).
		/// </summary>
		public event EventHandler<UpdateListViewItemShadowCopyEventArgs<T>> OnUpdateListViewItem;

		public ListViewShadowCopy(ListView listView)
		{
			m_listView = listView ?? throw new Exceptions.BosMonArgumentNullException(nameof(listView));
		}

		/// <summary>
		/// Removes all rows and forgets everything recorded.
		/// </summary>
		public void Clear()
		{
			m_items.Clear();
			m_listView.Items.Clear();
		}

		/// <summary>
		/// Adds a row; original null and modified set records an addition.
		/// </summary>
		public void Add(ListViewItem listViewItem, T original, T modified)
		{
			var item = new Item { ListViewItem = listViewItem, Original = original, Modified = modified };
			m_items.Add(item);
			m_listView.Items.Add(listViewItem);
			this.Update(item);
		}

		public T Get(ListViewItem listViewItem)
		{
			return this.Find(listViewItem).Current;
		}

		public void Modify(ListViewItem listViewItem, T value)
		{
			Item item = this.Find(listViewItem);
			item.Modified = value;
			this.Update(item);
		}

		/// <summary>
		/// Removes the row; an added row is forgotten, any other is recorded as removed.
		/// </summary>
		public void Remove(ListViewItem listViewItem)
		{
			Item item = this.Find(listViewItem);
			m_listView.Items.Remove(listViewItem);
			if (item.Original == null)
				m_items.Remove(item);
			else
				item.Removed = true;
		}

		public IEnumerator<Item> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private Item Find(ListViewItem listViewItem)
		{
			Item item = m_items.Find(x => !x.Removed && x.ListViewItem == listViewItem);
			if (item == null)
				throw new Exceptions.BosMonArgumentException(nameof(listViewItem));
			return item;
		}

		private void Update(Item item)
		{
			this.OnUpdateListViewItem?.Invoke(this, new UpdateListViewItemShadowCopyEventArgs<T>(item.ListViewItem, item.Current));
		}
	}
}
