// XPTable stand-in (see README, "XPTable"): no copy holds the check-box renderer or its comparer; written from
// CheckBoxColumn, their caller: draws the cell's check box (and its text; pressed while the mouse is down on it),
// and a click or the space key on an enabled, editable cell toggles Checked.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers
{
	public class CheckBoxCellRenderer : CellRenderer
	{
		private Rectangle CheckRect(Rectangle cell, Column column)
		{
			Size size = column is CheckBoxColumn c ? c.CheckSize : new Size(13, 13);
			return new Rectangle(cell.X + 3, cell.Y + (cell.Height - size.Height) / 2, size.Width, size.Height);
		}

		protected override void PaintForeground(PaintCellEventArgs e)
		{
			base.PaintForeground(e);
			Cell cell = e.GetCell();
			if (cell == null)
				return;
			Column column = e.GetTable().ColumnModel.Columns[e.GetColumn()];
			Rectangle check = CheckRect(e.GetCellBounds(), column);
			ThemeManager.DrawCheck(e.Graphics, check, cell.Checked, e.GetIsEnabled(), Data(cell).GetCheckState() == CheckBoxState.UncheckedPressed);
			if (!string.IsNullOrEmpty(cell.Text) && (!(column is CheckBoxColumn c) || c.DrawText))
			{
				Rectangle text = Rectangle.FromLTRB(check.Right + 3, e.GetCellBounds().Top, e.GetCellBounds().Right, e.GetCellBounds().Bottom);
				DrawText(e.Graphics, cell.Text, Font, e.GetIsEnabled() ? GetForeBrush() : GetBrush(), text, false);
			}
		}

		private static CheckBoxRendererData Data(Cell cell)
		{
			if (!(cell.RendererData is CheckBoxRendererData data))
				cell.RendererData = data = new CheckBoxRendererData(CheckBoxState.UncheckedNormal);
			return data;
		}

		public override void OnMouseDown(CellMouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Cell != null && e.Button == MouseButtons.Left && CheckRect(e.CellRect, e.Table.ColumnModel.Columns[e.Column]).Contains(e.X, e.Y))
			{
				Data(e.Cell).SetCheckState(CheckBoxState.UncheckedPressed);
				e.Table.Invalidate(e.CellRect);
			}
		}

		public override void OnMouseUp(CellMouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Cell != null)
			{
				Data(e.Cell).SetCheckState(CheckBoxState.UncheckedNormal);
				e.Table.Invalidate(e.CellRect);
			}
		}

		public override void OnClick(CellMouseEventArgs e)
		{
			base.OnClick(e);
			Column column = e.Table.ColumnModel.Columns[e.Column];
			if (e.Cell != null && e.Cell.Enabled && e.Cell.Editable && column.IsEditable && CheckRect(e.CellRect, column).Contains(e.X, e.Y))
				Toggle(e.Table, e.Cell);
		}

		public override void OnKeyUp(CellKeyEventArgs e)
		{
			base.OnKeyUp(e);
			Column column = e.Table.ColumnModel.Columns[e.Column];
			if (e.KeyCode == Keys.Space && e.Cell != null && e.Cell.Enabled && e.Cell.Editable && column.IsEditable)
				Toggle(e.Table, e.Cell);
		}

		private static void Toggle(Table table, Cell cell)
		{
			cell.Checked = !cell.Checked;
			table.Invalidate();
		}
	}
}

namespace XPTable.Sorting
{
	/// <summary>Sorts unchecked cells before checked ones.</summary>
	public sealed class CheckBoxComparer : ComparerBase
	{
		public CheckBoxComparer(TableModel tableModel, int column, SortOrder sortOrder) : base(tableModel, column, sortOrder) { }

		protected override int CompareItems(Cell left, Cell right) => left.Checked.CompareTo(right.Checked);
	}
}
