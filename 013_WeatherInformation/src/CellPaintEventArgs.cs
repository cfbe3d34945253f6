using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Paint event arguments for a table cell
/// Inherits from the WinForms PaintEventArgs class
/// </summary>
internal sealed class CellPaintEventArgs : PaintEventArgs
{
    /// <summary>
    /// The rect is passed to the base as the clip rectangle and also kept as the cell bounds;
    /// SetCellBounds changes only the copy here, not ClipRectangle.
    /// </summary>
    public CellPaintEventArgs(Graphics g, CellModel cellModel, CellStyle cellStyle, int col, int row, bool isSelected, bool isFocused, bool isEditing, bool isHovered, bool isHighlighted, Rectangle rect)
        : base(g, rect)
    {
        this.cellModel = cellModel;
        this.cellStyle = cellStyle;
        this.col = col;
        this.row = row;
        this.isSelected = isSelected;
        this.isFocused = isFocused;
        this.isEditing = isEditing;
        this.isHovered = isHovered;
        this.isHighlighted = isHighlighted;
        this.rect = rect;
        // Each new instance starts unhandled; a painter sets it with SetIsHandled to mark that it
        // has drawn the cell.
        this.isHandled = false;
    }

    /// <summary>
    /// Cell model
    /// </summary>
    public CellModel GetCellModel()
    {
        return cellModel;
    }

    /// <summary>
    /// The setters are internal, so code outside the assembly can read the state but can only
    /// change the handled flag.
    /// </summary>
    internal void SetCellModel(CellModel value)
    {
        cellModel = value;
    }

    /// <summary>
    /// Cell style
    /// </summary>
    public CellStyle GetCellStyle()
    {
        return cellStyle;
    }

    internal void SetCellStyle(CellStyle value)
    {
        cellStyle = value;
    }

    /// <summary>
    /// Column position
    /// </summary>
    public int GetColumn()
    {
        return col;
    }

    internal void SetColumn(int value)
    {
        col = value;
    }

    /// <summary>
    /// Row index
    /// </summary>
    public int GetRow()
    {
        return row;
    }

    internal void SetRow(int value)
    {
        row = value;
    }

    /// <summary>
    /// Item is selected
    /// </summary>
    public bool GetIsSelected()
    {
        return isSelected;
    }

    internal void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    /// <summary>
    /// Item has focus
    /// </summary>
    public bool GetIsFocused()
    {
        return isFocused;
    }

    internal void SetIsFocused(bool value)
    {
        isFocused = value;
    }

    /// <summary>
    /// Item is in edit mode
    /// </summary>
    public bool GetIsEditing()
    {
        return isEditing;
    }

    internal void SetIsEditing(bool value)
    {
        isEditing = value;
    }

    /// <summary>
    /// Item is hovered
    /// </summary>
    public bool GetIsHovered()
    {
        return isHovered;
    }

    internal void SetIsHovered(bool value)
    {
        isHovered = value;
    }

    /// <summary>
    /// Item is highlighted
    /// </summary>
    public bool GetIsHighlighted()
    {
        return isHighlighted;
    }

    internal void SetIsHighlighted(bool value)
    {
        isHighlighted = value;
    }

    /// <summary>
    /// Rectangle of item
    /// </summary>
    public Rectangle GetCellBounds()
    {
        return rect;
    }

    internal void SetCellBounds(Rectangle value)
    {
        rect = value;
    }

    /// <summary>
    /// Get column position
    /// </summary>
    /// <returns></returns>
    public CellPos GetCellPosition()
    {
        return new CellPos(GetColumn(), GetRow());
    }

    /// <summary>
    /// Painting has been handled
    /// </summary>
    public bool GetIsHandled()
    {
        return isHandled;
    }

    public void SetIsHandled(bool value)
    {
        isHandled = value;
    }

    /// <summary>
    /// Cell model
    /// </summary>
    private CellModel cellModel;

    /// <summary>
    /// Cell style
    /// </summary>
    private CellStyle cellStyle;

    /// <summary>
    /// Column position
    /// </summary>
    private int col;

    /// <summary>
    /// Row index
    /// </summary>
    private int row;

    /// <summary>
    /// Item is selected
    /// </summary>
    private bool isSelected;

    /// <summary>
    /// Item has focus
    /// </summary>
    private bool isFocused;

    /// <summary>
    /// Item is in edit mode
    /// </summary>
    private bool isEditing;

    /// <summary>
    /// Item is hovered
    /// </summary>
    private bool isHovered;

    /// <summary>
    /// Item is highlighted
    /// </summary>
    private bool isHighlighted;

    /// <summary>
    /// Rectangle of item
    /// </summary>
    private Rectangle rect;

    /// <summary>
    /// This flag has the only public setter, so an outside painter can report that it has done the
    /// painting.
    /// </summary>
    private bool isHandled;

}
