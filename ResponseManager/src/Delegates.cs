/*
 * Event delegate signatures in the sender-plus-arguments form. Go by the argument type rather than
 * the name: CellEventHandler takes CellKeyEventArgs and ColumnEventHandler takes
 * CellEditEventArgs.
 */
using System.Windows.Forms;

internal delegate void RecordEventHandler(object sender, ItemEventArgs e);

internal delegate void ControlDragHandler(object sender, DragEventArgs e);

internal delegate void RowEventHandler(object sender, RowEventArgs e);

internal delegate void CellEventHandler(object sender, CellKeyEventArgs e);

internal delegate void RowEventHandler2(object sender, RowEventArgs2 e);

internal delegate void ColumnEventHandler(object sender, CellEditEventArgs e);

internal delegate void ItemActionHandler(object sender, CellEventArgs e);

internal delegate void CommandHandler(object sender, CommandArgs e);

internal delegate void TableEventHandler(object sender, NodeChangeEventArgs e);
