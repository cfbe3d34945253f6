using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// List view with a few switches the program's lists share.
	/// </summary>
	public class BosMonListView : ListView
	{
		/// <summary>
		/// The last column fills the width left by the others.
		/// </summary>
		[DefaultValue(false)]
		public bool AutoSizeLastColumn { get; set; }

		/// <summary>
		/// SubItemClicked is raised by a double click; when false, by a single click.
		/// </summary>
		[DefaultValue(true)]
		public bool DoubleClickActivation { get; set; } = true;

		/// <summary>
		/// Ctrl+A selects all items (MultiSelect lists only).
		/// </summary>
		[DefaultValue(false)]
		public bool EnableCtrlPlusA { get; set; }

		/// <summary>
		/// A click on empty space keeps the selection instead of clearing it.
		/// </summary>
		[DefaultValue(false)]
		public bool ForbidEmptySelection { get; set; }

		/// <summary>
		/// Raised when a cell is clicked (see DoubleClickActivation).
		/// </summary>
		public event SubItemEventHandler SubItemClicked;

		/// <summary>
		/// Collapsed state given to all groups by SetGroupCollapse.
		/// </summary>
		public enum GroupState
		{
			AllCollapsed,
			AllExpanded
		}

		/// <summary>
		/// Item data of the native list view message LVM_SETITEM (see SendMessage).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct LV_ITEM
		{
			public uint mask;
			public int iItem;
			public int iSubItem;
			public uint state;
			public uint stateMask;
			public string pszText;
			public int cchTextMax;
			public int iImage;
			public IntPtr lParam;
		}

		private const int LVM_SETITEM = 0x1006;
		private const int LVIF_TEXT = 0x1;
		private const int LVIF_IMAGE = 0x2;

		/// <summary>
		/// LVM_SETITEM sent to the list view of the handle, done on its managed items: text (LVIF_TEXT)
		/// and, for the item itself, the image (LVIF_IMAGE). Other messages are not handled.
		/// </summary>
		public static int SendMessage(IntPtr hWnd, int msg, int wParam, ref LV_ITEM item)
		{
			if (msg != LVM_SETITEM || !(Control.FromHandle(hWnd) is ListView listView) || item.iItem < 0 || item.iItem >= listView.Items.Count)
				return 0;
			ListViewItem listItem = listView.Items[item.iItem];
			if ((item.mask & LVIF_TEXT) != 0 && item.iSubItem < listItem.SubItems.Count)
				listItem.SubItems[item.iSubItem].Text = item.pszText;
			if ((item.mask & LVIF_IMAGE) != 0 && item.iSubItem == 0)
				listItem.ImageIndex = item.iImage;
			return 1;
		}

		/// <summary>
		/// Collapses or expands all groups. Only the native list view of Windows can collapse groups;
		/// elsewhere the groups stay open.
		/// </summary>
		public void SetGroupCollapse(GroupState state)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return;
			foreach (ListViewGroup group in this.Groups)
			{
				LVGROUP info = new LVGROUP {
					cbSize = Marshal.SizeOf(typeof(LVGROUP)),
					mask = 0x4 | 0x10, // LVGF_STATE | LVGF_GROUPID
					iGroupId = (int)typeof(ListViewGroup).GetProperty("ID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(group),
					stateMask = 0x1 | 0x8, // LVGS_COLLAPSED | LVGS_COLLAPSIBLE
					state = state == GroupState.AllCollapsed ? 0x1 | 0x8 : 0x8
				};
				SendMessage(this.Handle, 0x1093, (IntPtr)info.iGroupId, ref info); // LVM_SETGROUPINFO
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct LVGROUP
		{
			public int cbSize, mask;
			public IntPtr pszHeader;
			public int cchHeader;
			public IntPtr pszFooter;
			public int cchFooter, iGroupId, stateMask, state, uAlign;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref LVGROUP lParam);

		/// <summary>
		/// Each column as wide as the wider of its contents and its header.
		/// </summary>
		public void AutoResizeColumnsByContentAndHeader()
		{
			foreach (ColumnHeader column in this.Columns)
			{
				column.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				int width = column.Width;
				column.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
				column.Width = Math.Max(width, column.Width);
			}
		}

		public ListViewBeginEndUpdateHelper BeginEndUpdateHelper()
		{
			return new ListViewBeginEndUpdateHelper(this);
		}

		public void DeselectAllItems()
		{
			foreach (ListViewItem item in this.SelectedItems)
				item.Selected = false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (this.EnableCtrlPlusA && this.MultiSelect && e.KeyCode == Keys.A && e.Control)
			{
				using (this.BeginEndUpdateHelper())
				{
					foreach (ListViewItem item in this.Items)
						item.Selected = true;
				}
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Empty space under the pointer: nothing is selected or deselected.
			if (this.ForbidEmptySelection && this.GetItemAt(e.X, e.Y) == null && this.SelectedItems.Count > 0)
				return;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!this.DoubleClickActivation)
				this.RaiseSubItemClicked(e.Location);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (this.DoubleClickActivation)
				this.RaiseSubItemClicked(e.Location);
		}

		private void RaiseSubItemClicked(Point location)
		{
			ListViewHitTestInfo hit = this.HitTest(location);
			if (hit.Item != null && hit.SubItem != null)
				this.SubItemClicked?.Invoke(this, new SubItemEventArgs(hit.Item, hit.Item.SubItems.IndexOf(hit.SubItem)));
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.SizeLastColumn();
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			if (e.ColumnIndex != this.Columns.Count - 1)
				this.SizeLastColumn();
		}

		private void SizeLastColumn()
		{
			if (!this.AutoSizeLastColumn || this.View != View.Details || this.Columns.Count == 0)
				return;
			int others = 0;
			for (int i = 0; i < this.Columns.Count - 1; i++)
				others += this.Columns[i].Width;
			int width = this.ClientSize.Width - others;
			if (width > 0)
				this.Columns[this.Columns.Count - 1].Width = width;
		}
	}
}
