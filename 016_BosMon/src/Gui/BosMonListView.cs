using System;
using System.ComponentModel;
using System.Drawing;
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

		public IDisposable BeginEndUpdateHelper()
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
