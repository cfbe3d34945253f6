// XPTable stand-in (see README, "XPTable"): no copy holds the drop-down renderer; written from the colour renderer,
// its caller: the bounds of the cell's drop-down button, drawn on the focused cell where the column shows it.
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers
{
	public abstract class DropDownCellRenderer : CellRenderer
	{
		private bool showButton;

		/// <summary>The button at the cell's right edge, as wide as a scroll bar.</summary>
		protected Rectangle GetDropDownButtonBounds()
		{
			Rectangle cell = GetBounds();
			int width = SystemInformation.VerticalScrollBarWidth;
			return new Rectangle(cell.Right - width - 1, cell.Top + 1, width, cell.Height - 2);
		}

		protected bool HasDropDownButton() => showButton;

		public override void OnPaintCell(PaintCellEventArgs e)
		{
			// the button shows on the focused cell where it can be edited
			showButton = e.GetTable()?.ColumnModel.Columns[e.GetColumn()] is ColorColumn c && c.ShowDropDownButton && e.GetIsEditable() && e.GetIsFocused();
			Region clip = e.Graphics.Clip;
			base.OnPaintCell(e);
			e.Graphics.Clip = clip;
			if (showButton)
				ControlPaint.DrawComboButton(e.Graphics, GetDropDownButtonBounds(), e.GetIsEnabled() ? ButtonState.Normal : ButtonState.Inactive);
		}
	}
}
