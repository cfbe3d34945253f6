/*
 * Declares the internal contracts that link the table's layout, painting, mouse input, editing,
 * drag filtering and enumeration. IAlignedLayout is the shared base for anything with bounds and
 * row and column alignment, and both ITableEventSink and CellEditor extend it. The enumerator
 * interfaces split a non-generic core from a typed view. The hit-test interfaces take raw
 * window-message arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Bounds can be read whole or as the inner content area, but only the whole bounds can be set.
/// </summary>
internal interface IAlignedLayout
{
    Rectangle GetBounds();
    Rectangle GetContentBounds();
    void SetBounds(Rectangle bounds);
    ColumnAlignment GetColumnAlignment();
    void SetColumnAlignment(ColumnAlignment alignment);
    RowAlignment GetRowAlignment();
    void SetRowAlignment(RowAlignment alignment);
}

internal interface ITableEventSink : IAlignedLayout
{
    void OnPaint(CellPaintArgs e);
    void OnCellClick(HeaderMouseEventArgs e);
    void OnCellDoubleClick(HeaderMouseEventArgs e);
    void OnCellEnter(HeaderMouseEventArgs e);
    void OnCellLeave(HeaderMouseEventArgs e);
    void OnCellMouseDown(HeaderMouseEventArgs e);
    void OnCellMouseUp(HeaderMouseEventArgs e);
    void OnCellMouseMove(HeaderMouseEventArgs e);
    /// <summary>
    /// Maps a point to a DrawResult, the hit-test counterpart to the mouse callbacks above.
    /// </summary>
    DrawResult GetCellAt(int x, int y);
}

internal interface IEnumeratorCore
{
    bool MoveNext();
    object Current { get; }
    void Reset();
}

internal interface IResettable
{
    void Dispose();
}

internal interface ITypedEnumerator<T> : IEnumeratorCore, IResettable
{
    /// <summary>
    /// The new modifier hides IEnumeratorCore.Current, so an implementer supplies both the object
    /// getter and the typed getter.
    /// </summary>
    new T Current { get; }
}

internal interface IEnumeratorSource
{
    IEnumeratorCore GetNonGenericEnumerator();
}

internal interface ITypedEnumerable<T> : IEnumeratorSource
{
    /// <summary>
    /// Typed counterpart of the inherited GetNonGenericEnumerator; implementers provide both.
    /// </summary>
    ITypedEnumerator<T> GetEnumerator();
}

internal interface IHitTester
{
    /// <summary>
    /// The long parameters can hold pointer-sized message values in both 32-bit and 64-bit
    /// processes.
    /// </summary>
    bool HitTest(Control control, WindowMessageId message, long wParam, long lParam);
}

internal interface IHitTestProvider
{
    bool IsPointOnCell(Control control, WindowMessageId message, long wParam, long lParam);
}

internal interface FilterBase
{
    bool CanDrop();
    bool AcceptsDrag(Cell2 cell);
    void OnDragLeave(HeaderMouseEventArgs e);
}

internal interface CellEditor : IAlignedLayout, IDisposable
{
    void OnCellEvent(CellPaintEventArgs e);
    void OnRowAdded(PaneBounds e);
    void OnRowRemoved(PaneBounds e);
    void OnColumnAdded(CellKeyEventArgs e);
    void OnColumnRemoved(CellKeyEventArgs e);
    void OnRenderCellClick(CellMouseEventArgs e);
    void OnRenderCellDoubleClick(CellMouseEventArgs e);
    void OnRenderCellEnter(CellMouseEventArgs e);
    void OnRenderCellLeave(CellMouseEventArgs e);
    void OnRenderCellMouseDown(CellMouseEventArgs e);
    void OnRenderCellMouseUp(CellMouseEventArgs e);
    void OnRenderCellMouseMove(CellMouseEventArgs e);
    /// <summary>
    /// Returns an integer measure of the cell's content, computed with the given Graphics.
    /// </summary>
    int MeasureContent(Graphics graphics, Cell2 cell);
}

internal interface IRowListener
{
    void HandleCellChange(object sender, CellMouseEventArgs e);
    void HandleCellEdit(object sender, CellMouseEventArgs e);
}

internal interface IRowDropFilter
{
    bool AcceptsRowDrag(ListRow row);
}

internal interface Cell
{
    /// <summary>
    /// The bool result reports whether editing began.
    /// </summary>
    bool TryStartEdit(Cell2 cell, Pane pane, CellPos position, Rectangle bounds, bool userInitiated);
    void OnEditCancel();
    void OnEditCommit();
    void StopEdit();
}

internal interface ICellPainter
{
    void PaintCell(Graphics graphics, ListRow row, Rectangle bounds);
}
