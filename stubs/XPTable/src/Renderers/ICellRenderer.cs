// XPTable stand-in (see README, "XPTable"): the renderer and editor interfaces as the table calls them. 031's copies
// (its Interfaces.cs, mixed with other interfaces) are left out.
using System.Drawing;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers
{
	/// <summary>Draws the cells of a column and answers their focus, key and mouse events.</summary>
	public interface ICellRenderer
	{
		int GetCellHeight(Graphics graphics, Cell cell);
		void OnFocus(CellFocusEventArgs e);
		void OnLostFocus(CellFocusEventArgs e);
		void OnKeyDown(CellKeyEventArgs e);
		void OnKeyUp(CellKeyEventArgs e);
		void OnMouseEnter(CellMouseEventArgs e);
		void OnMouseLeave(CellMouseEventArgs e);
		void OnMouseUp(CellMouseEventArgs e);
		void OnMouseDown(CellMouseEventArgs e);
		void OnMouseMove(CellMouseEventArgs e);
		void OnClick(CellMouseEventArgs e);
		void OnDoubleClick(CellMouseEventArgs e);
		void OnPaintCell(PaintCellEventArgs e);
	}

	/// <summary>Draws the place where dragged rows would drop.</summary>
	public interface IDragDropRenderer
	{
		void PaintDragDrop(Graphics graphics, Row row, Rectangle bounds);
	}
}

namespace XPTable.Editors
{
	/// <summary>Edits a cell in place: prepared for the cell, started, then stopped (the value is kept) or cancelled.</summary>
	public interface ICellEditor
	{
		/// <returns>false where a handler of the table's BeginEditing cancelled the edit.</returns>
		bool PrepareForEditing(Cell cell, Table table, CellPos cellPos, Rectangle cellRect, bool userSetEditorValues);
		void StartEditing();
		void StopEditing();
		void CancelEditing();
	}
}

namespace XPTable.Editors
{
	/// <summary>An editor whose control takes the clicks on the cell's own buttons (a click in the cell keeps the editor's focus).</summary>
	public interface IEditorUsesRendererButtons
	{
		void OnEditorButtonMouseDown(object sender, XPTable.Events.CellMouseEventArgs e);
		void OnEditorButtonMouseUp(object sender, XPTable.Events.CellMouseEventArgs e);
	}
}
