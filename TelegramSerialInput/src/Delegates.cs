// This part's own delegates; the others are the table library's (stubs/XPTable leaves this file out and holds its own).
internal delegate void MessageEventHandler(object sender, NameEventArgs e);
internal delegate void ControlArgsHandler(object sender, ResultEventArgs e);
internal delegate void DataEventHandler(object sender, DataEventArgs e);

#if XPTABLE
internal delegate void ColumnChangeHandler(object sender, ColumnChangeArgs e);

internal delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

internal delegate void ItemEventHandler(object sender, ParentChangeArgs e);

internal delegate void ListItemChangeHandler(object sender, CellMouseArgs e);

internal delegate void ColumnEventHandler(object sender, CellPaintArgs e);

internal delegate void CellDataHandler(object sender, CellDataArgs e);

/// <summary>
/// Passes the GridModel directly instead of an EventArgs object.
/// </summary>
internal delegate void ModelChangedHandler(object sender, GridModel model);

internal delegate void GridCellEventHandler(object sender, KeyDownArgs e);

internal delegate void CellDragHandler(object sender, System.Windows.Forms.DragEventArgs e);

internal delegate void CellEventHandler(object sender, ColumnChangedArgs e);


internal delegate void ValidationEventHandler(object sender, ValidationArgs e);

internal delegate void RowEventHandler(object sender, ItemInvalidateArgs e);

internal delegate void GroupEventHandler(object sender, GroupEventArgs e);

/// <summary>
/// Returns a DragDropEffects value. When several handlers are attached, invoking the delegate
/// yields only the last handler's result.
/// </summary>
internal delegate System.Windows.Forms.DragDropEffects DragDropHandler(object sender, System.Windows.Forms.DragEventArgs e);

internal delegate void EditEventHandler(object sender, EditEventArgs e);

internal delegate void NodeChangeEventHandler(object sender, MouseArgs e);

internal delegate void ScrollEventHandler(object sender, CellEditEventArgs view);

internal delegate void ItemChangedHandler(object sender, SectionChangeEventArgs e);



/// <summary>
/// Takes the index alone, with no sender, so handlers cannot tell which object raised it.
/// </summary>
internal delegate void RowIndexChangedHandler(int index);

internal delegate void FocusEventHandler(object sender, FocusEventArgs e);

/// <summary>
/// Likewise carries only the start and end values, with no sender.
/// </summary>
internal delegate void RangeChangedHandler(int start, int end);

internal delegate void ResizeEventHandler(object sender, ItemClickEventArgs e);

internal delegate void RedrawEventHandler(object sender, RedrawArgs e);
#endif
