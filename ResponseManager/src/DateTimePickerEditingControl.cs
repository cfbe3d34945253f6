/*
 * Two small state holders. One keeps a combo box visual state together with the last point, which
 * starts at (-1, -1). The other carries a cell's renderer, column and bounds for a row event, plus
 * hot and visible flags that can be changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal sealed class ComboBoxStateTracker
{
	public ComboBoxStateTracker()
	{
		this.state = ComboBoxState.Normal;
		this.lastX = -1;
		this.lastY = -1;
	}

	public ComboBoxState State()
	{
		return this.state;
	}

	public void SetState(ComboBoxState state)
	{
		// Undefined enum values are rejected before they are stored, so State() returns only
		// defined ComboBoxState members.
		if (!Enum.IsDefined(typeof(ComboBoxState), state))
		{
			throw new InvalidEnumArgumentException(StringTable.Get(1770924408), (int)state, typeof(ComboBoxState));
		}
		this.state = state;
	}

	public Point LastPoint()
	{
		return new Point(this.lastX, this.lastY);
	}

	public void SetLastPoint(Point point)
	{
		this.lastX = point.X;
		this.lastY = point.Y;
	}

	private ComboBoxState state;

	private int lastX;

	private int lastY;
}

internal class RowEventArgs : CellEventArgsBase
{
	public RowEventArgs(GridCell cell, ICellRenderer cellRenderer, GridColumn cellEditor, int row, int column, Rectangle bounds) : base(cell, column, row)
	{
		this.cellRenderer = cellRenderer;
		this.cellEditor = cellEditor;
		this.bounds = bounds;
		// Hot starts false, and visible is left at its default of false.
		this.hot = false;
	}

	public ICellRenderer CellRenderer()
	{
		return this.cellRenderer;
	}

	public GridColumn CellEditor()
	{
		return this.cellEditor;
	}

	public Rectangle Bounds()
	{
		return this.bounds;
	}

	public bool IsHot()
	{
		return this.hot;
	}

	public void SetHot(bool hot)
	{
		this.hot = hot;
	}

	public bool IsVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	private ICellRenderer cellRenderer;

	private GridColumn cellEditor;

	private Rectangle bounds;

	private bool hot;

	private bool visible;
}
