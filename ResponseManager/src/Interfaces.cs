/*
 * Contracts linking table parts: a listener told of model, row, cell and selection changes that
 * maps positions to cell views, an editor provider, a pointer enter/leave sink, a window message
 * handler, and a renderer with hit testing and batched updates.
 */
using System.Drawing;
using System.Windows.Forms;

internal interface ITableListener : IAlignedLayout
{
	void OnModelChanged(HeaderPaintEventArgs e);

	void OnRowInserted(ItemChangeArgs e);

	void OnRowRemoved(ItemChangeArgs e);

	void OnRowChanged(ItemChangeArgs e);

	void OnCellChanged(ItemChangeArgs e);

	void OnCellAdded(ItemChangeArgs e);

	void OnCellRemoved(ItemChangeArgs e);

	void OnSelectionChanged(ItemChangeArgs e);

	CellView GetCellView(int row, int column);
}


internal interface IEditorProvider
{
	IItemEnumerator CreateEditor();
}


internal interface IItemEventSink
{
	void OnItemEnter(object sender, CellMouseEventArgs e);

	void OnItemLeave(object sender, CellMouseEventArgs e);
}


internal interface IControlMessageHandler
{
	/// <summary>
	/// Return true to consume the message. ControlMessageFilter passes the raw Msg code cast to
	/// MessageType, with both parameters widened to 64 bits.
	/// </summary>
	bool HandleWindowMessage(Control control, MessageType message, long wParam, long lParam);
}


internal interface ICellRenderer
{
	bool HitTestCell(GridCell cell, GridColumn column, XPTable.Models.CellPos cellPos, Rectangle bounds, bool isKeyboard);

	void BeginUpdate();

	void EndUpdate();

	void Refresh();
}
