using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Events;

/// <summary>
/// Paint event arguments for a table cell
/// Inherits from the WinForms PaintEventArgs class
/// </summary>
public sealed class PaintCellEventArgs : PaintEventArgs
{
    /// <summary>
    /// The rect is passed to the base as the clip rectangle and also kept as the cell bounds;
    /// SetCellBounds changes only the copy here, not ClipRectangle.
    /// </summary>
    public PaintCellEventArgs(Graphics g, Cell cell, Table table, int col, int row, bool isSelected, bool isFocused, bool isSorted, bool isEditable, bool isEnabled, Rectangle rect)
        : base(g, rect)
    {
        this.cell = cell;
        this.table = table;
        this.col = col;
        this.row = row;
        this.isSelected = isSelected;
        this.isFocused = isFocused;
        this.isSorted = isSorted;
        this.isEditable = isEditable;
        this.isEnabled = isEnabled;
        this.rect = rect;
        // Each new instance starts unhandled; a painter sets it with SetIsHandled to mark that it
        // has drawn the cell.
        this.isHandled = false;
    }

    /// <summary>
    /// Cell model
    /// </summary>
    public Cell GetCell()
    {
        return cell;
    }

    /// <summary>
    /// The setters are internal, so code outside the assembly can read the state but can only
    /// change the handled flag.
    /// </summary>
    internal void SetCell(Cell value)
    {
        cell = value;
    }

    /// <summary>
    /// The table
    /// </summary>
    public Table GetTable()
    {
        return table;
    }

    internal void SetTable(Table value)
    {
        table = value;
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
    /// The cell is in the sorted column
    /// </summary>
    public bool GetIsSorted()
    {
        return isSorted;
    }

    internal void SetIsSorted(bool value)
    {
        isSorted = value;
    }

    /// <summary>
    /// The cell can be edited
    /// </summary>
    public bool GetIsEditable()
    {
        return isEditable;
    }

    internal void SetIsEditable(bool value)
    {
        isEditable = value;
    }

    /// <summary>
    /// The cell is enabled
    /// </summary>
    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        isEnabled = value;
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
        return new CellPos(GetRow(), GetColumn());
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
    private Cell cell;

    /// <summary>
    /// The table
    /// </summary>
    private Table table;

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
    /// The cell is in the sorted column
    /// </summary>
    private bool isSorted;

    /// <summary>
    /// The cell can be edited
    /// </summary>
    private bool isEditable;

    /// <summary>
    /// The cell is enabled
    /// </summary>
    private bool isEnabled;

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
