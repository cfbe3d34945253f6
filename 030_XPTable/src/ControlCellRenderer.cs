using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Places a hosted control inside each cell. The control is taken from the column's RendererState
/// and kept sized and positioned to the cell on every arrange pass.
/// </summary>
internal sealed class ControlCellRenderer : CellRendererBase {
    private ControlHost _currentEditor;
    private Size _defaultSize = new Size(13, 13);

    public ControlCellRenderer() {
    }

    /// <summary>
    /// Returns the control rectangle inside the row. A control taller than the row is shrunk to a
    /// square of row height. Example: a 13x13 size in a 10-pixel row gives 10x10.
    /// </summary>
    protected Rectangle ComputeCellBounds(RowAlignment vAlignment, ColumnAlignment hAlignment) {
        var row = GetRowRect();
        var result = new Rectangle(row.Location, GetIconSize());

        var height = result.Height;

        if (height > row.Height) {

            result.Height = row.Height;
            result.Width = result.Height;
        }

        switch (vAlignment) {
            case RowAlignment.Center:

                // Integer division rounds the centring offset down. Example: row height 20 and
                // control height 13 give Y + 3.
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
    /// Creates the hosted control on first use, or swaps it when the host returns a replacement.
    /// Returns null when there is no host, or when the host gives no control for a cell without
    /// one.
    /// </summary>
    protected ControlElement SyncControl(CellItem cell) {
        var obj = GetAttachedData(cell);

        if (GetHost() != null) {

            if (obj == null || !(obj is ControlElement)) {
                var Control = GetHost().GetBinaryControl(cell);
                if (Control != null) {
                    // The control must belong to the table view's Controls collection to be shown.
                    // BringToFront keeps it above the table's own painting.
                    cell.GetColumn().GetTable().GetTableView().Controls.Add(Control);

                    Control.BringToFront();
                    var temp3 = new ControlElement(Control);
                    AttachData(cell, temp3);
                    obj = temp3;
                }
            }
            else {
                var temp2 = (ControlElement)obj;
                Control oldControl = temp2.GetControl();
                var newControl = GetHost().UpdateBinaryControl(cell, temp2.GetControl());
                if (newControl != null) {
                    // The old control is removed before the new one is added, so the table view
                    // never holds both.
                    cell.GetColumn().GetTable().GetTableView().Controls.Remove(oldControl);
                    cell.GetColumn().GetTable().GetTableView().Controls.Add(newControl);

                    temp2.SetControl(newControl);

                    newControl.BringToFront();
                }
            }
        }
        return (ControlElement)obj;
    }

    protected Size GetIconSize() {
        return _defaultSize;
    }

    public ControlHost GetHost() {
        return _currentEditor;
    }

    public void SetHost(ControlHost editor) {
        _currentEditor = editor;
    }

    public override void ReadSettings(CellPaintArgs args) {
        // Columns without a RendererState fall back to 13x13. In that case the previous host is
        // kept, so a host from an earlier column can carry over.
        if (args.GetTable().ColumnModel.Columns[args.GetColumnIndex()] is RendererState state) {
            _defaultSize = state.ControlSize;
            _currentEditor = state.GetControlHost();
        }
        else {
            _defaultSize = new Size(13, 13);
        }
        base.ReadSettings(args);
    }

    protected override void ArrangeCell(CellPaintArgs args) {
        base.ArrangeCell(args);

        if (args.GetCell() == null)
            return;

        var imageRectangle = ComputeCellBounds(GetRowVerticalAlignment(), GetColumnAlignment());

        // The bounds are computed before the control is synced, so a newly created control is
        // placed at once.
        var SerialEdit = SyncControl(args.GetCell());
        if (SerialEdit != null) {
            // Keep size and location of the hosted control in line with the cell
            if (SerialEdit.GetControl() != null) {
                SerialEdit.GetControl().Size = imageRectangle.Size;
                SerialEdit.GetControl().Location = imageRectangle.Location;

                SerialEdit.GetControl().BringToFront();

                // Wrapping cells report the control width as their content width.
                if (args.GetCell().GetWraps()) {
                    args.GetCell().SetDesiredContentWidth(imageRectangle.Size.Width);
                }
            }
        }
    }

    protected override void OnReset(CellPaintArgs args) {
    }
}
