/*
 * Hosts a WinForms control over each table cell instead of painting cell content. On each cell
 * paint, OnPaintCell picks up the control size and factory when the column is a ControlColumn.
 * PaintForeground then computes the aligned control rectangle and lets SyncControl create or swap
 * the control held in the cell's RendererData. Finally it moves and sizes that control to the
 * rectangle. Size and factory are shared renderer state, so every paint uses whatever the latest
 * OnPaintCell set.
 */
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers;

/// <summary>
/// Places a hosted control inside each cell. The control is taken from the ControlColumn's control factory
/// and kept sized and positioned to the cell on every arrange pass.
/// </summary>
public sealed class ControlCellRenderer : CellRenderer {
    private ControlFactory _currentEditor;
    /// <summary>
    /// Control size used for layout; replaced on each OnPaintCell, and reset to 13x13 when the
    /// column is no ControlColumn.
    /// </summary>
    private Size _defaultSize = new Size(13, 13);

    public ControlCellRenderer() {
    }

    /// <summary>
    /// Starts at the content bounds' top-left with the control size, shrinks to a square of the row
    /// height when too tall, then aligns it. Example: a 13x13 control centered in a 20-high row
    /// gives Y += (20-13)/2 = 3, because integer division drops the half pixel. Top and Left
    /// alignment keep the starting position.
    /// </summary>
    protected Rectangle ComputeCellBounds(RowAlignment vAlignment, ColumnAlignment hAlignment) {
        var row = GetContentBounds();
        var result = new Rectangle(row.Location, GetIconSize());

        var height = result.Height;

        if (height > row.Height) {

            result.Height = row.Height;
            result.Width = result.Height;
        }

        switch (vAlignment) {
            case RowAlignment.Center:

                result.Y += (row.Height - result.Height) / 2;
                break;

            case RowAlignment.Bottom:

                result.Y = row.Bottom - result.Height;
                break;
        }

        if (hAlignment == ColumnAlignment.Center) {
            result.X += (row.Width - result.Width) / 2;
        }
        else if (hAlignment == ColumnAlignment.Right) {
            result.X = row.Right - result.Width;
        }

        return result;
    }

    /// <summary>
    /// The first call for a cell asks the factory for a control, adds it to the table's Controls
    /// and stores it in a ControlHolder in RendererData. Later calls pass the held control to
    /// UpdateControl. A non-null result replaces the old control in both the table and the holder,
    /// while null keeps the current one. With no factory set, nothing is created and the existing
    /// renderer data is returned.
    /// </summary>
    protected ControlHolder SyncControl(Cell cell) {
        var rendererData = cell.RendererData;

        if (GetHost() != null) {

            if (rendererData == null || !(rendererData is ControlHolder)) {
                var Control = GetHost().GetControl(cell);
                if (Control != null) {
                    cell.Row.TableModel.Table.Controls.Add(Control);

                    Control.BringToFront();
                    var newHolder = new ControlHolder(Control);
                    cell.RendererData = newHolder;
                    rendererData = newHolder;
                }
            }
            else {
                var holder = (ControlHolder)rendererData;
                Control oldControl = holder.GetControl();
                var newControl = GetHost().UpdateControl(cell, holder.GetControl());
                if (newControl != null) {
                    cell.Row.TableModel.Table.Controls.Remove(oldControl);
                    cell.Row.TableModel.Table.Controls.Add(newControl);

                    holder.SetControl(newControl);

                    newControl.BringToFront();
                }
            }
        }
        return (ControlHolder)rendererData;
    }

    protected Size GetIconSize() {
        return _defaultSize;
    }

    public ControlFactory GetHost() {
        return _currentEditor;
    }

    public void SetHost(ControlFactory editor) {
        _currentEditor = editor;
    }

    public override void OnPaintCell(PaintCellEventArgs args) {
        // Columns that are no ControlColumn fall back to 13x13. In that case the previous host is
        // kept, so a host from an earlier column can carry over.
        if (args.GetTable().ColumnModel.Columns[args.GetColumn()] is ControlColumn state) {
            _defaultSize = state.ControlSize;
            _currentEditor = state.GetControlFactory();
        }
        else {
            _defaultSize = new Size(13, 13);
        }
        base.OnPaintCell(args);
    }

    protected override void PaintForeground(PaintCellEventArgs args) {
        base.PaintForeground(args);

        if (args.GetCell() == null)
            return;

        var imageRectangle = ComputeCellBounds(GetRowAlignment(), GetColumnAlignment());

        var SerialEdit = SyncControl(args.GetCell());
        if (SerialEdit != null) {
            // Keep size and location of the hosted control in line with the cell
            if (SerialEdit.GetControl() != null) {
                SerialEdit.GetControl().Size = imageRectangle.Size;
                SerialEdit.GetControl().Location = imageRectangle.Location;

                SerialEdit.GetControl().BringToFront();

                if (args.GetCell().WordWrap) {
                    args.GetCell().ContentWidth = imageRectangle.Size.Width;
                }
            }
        }
    }

    /// <summary>
    /// Empty override, so the base background painting is not done for these cells.
    /// </summary>
    protected override void PaintBackground(PaintCellEventArgs args) {
    }
}
