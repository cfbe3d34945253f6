/*
 * Declares the event delegate types used by the table and window code. Most take the usual sender
 * plus a dedicated argument type. The exceptions are IndexHandler and IndexPairHandler, which pass
 * only integers and no sender, and DragDropEffectHandler, which returns a DragDropEffects value.
 * System.Windows.Forms supplies DragEventArgs and DragDropEffects.
 */
using System.Windows.Forms;

internal delegate void HuEventHandler(object sender, HuEventArgs e);

internal delegate void FoEventHandler(object sender, RowChangedEventArgs e);

internal delegate void FkEventHandler(object sender, HeaderMouseEventArgs e);

internal delegate void ZEventHandler(object sender, ZEventArgs e);

internal delegate void FrEventHandler(object sender, CellKeyEventArgs e);

internal delegate void CoEventHandler(object sender, ItemPopupEventArgs e);

internal delegate void IndexHandler(int index);

internal delegate void FhEventHandler(object sender, FhEventArgs e);

internal delegate void EkEventHandler(object sender, CellHitTest e);

internal delegate void JbEventHandler(object sender, JbEventArgs e);

internal delegate void FxEventHandler(object sender, ToolTipArgs e);

internal delegate void IndexPairHandler(int first, int second);

internal delegate void GhEventHandler(object sender, BindingTag e);

internal delegate void CpEventHandler(object sender, CellPaintEventArgs e);

internal delegate void GridDragEventHandler(object sender, DragEventArgs e);

internal delegate void AhEventHandler(object sender, CellEventArgs2 e);

internal delegate void EmEventHandler(object sender, CellEventArgs e);

internal delegate void BxEventHandler(object sender, CellPaintArgs e);

internal delegate void FsEventHandler(object sender, CellMouseEventArgs e);

internal delegate void KeEventHandler(object sender, ColumnChangedArgs e);

internal delegate void WEventHandler(object sender, ValueChangingArgs e);

internal delegate void GjEventHandler(object sender, PaneBounds e);

internal delegate void VEventHandler(object sender, VEventArgs e);

/// <summary>
/// Takes the same parameters as GridDragEventHandler, but the handler returns the drop effect as
/// its result.
/// </summary>
internal delegate DragDropEffects DragDropEffectHandler(object sender, DragEventArgs e);
