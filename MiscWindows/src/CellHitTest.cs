/*
 * Records a hit on a table cell: the cell model, the cell, its pane and its bounds, plus pressed
 * and hovered flags that callers can update afterwards.
 */
#pragma warning disable CS1591
using System.Windows.Forms;
using System.Drawing;

internal class CellHitTest : CellLocationEventArgs
{
    #region Fields

    private Cell cell;
    private Pane table;
    private Rectangle bounds;
	private bool pressed;
	private bool hovered;
    #endregion

    #region Constructors / Finalizers

	/// <summary>
	/// The base constructor receives y before x, the reverse of the order in this constructor's
	/// parameter list.
	/// </summary>
	public CellHitTest( Cell2 cellModel, Cell cell, Pane table, int x, int y, Rectangle bounds ) : base( cellModel, y, x )
	{
		this.cell = cell;
		this.table = table;
		this.bounds = bounds;
		// pressed is cleared explicitly; hovered is not assigned and so starts false as a field
		// default.
		this.pressed = false;
	}

	#endregion

	#region Methods
	
	public Cell GetCell()
	{
		return this.cell;
	}

	public Pane GetTable()
	{
		return this.table;
	}

	public Rectangle GetBounds()
	{
		return this.bounds;
	}

	public bool IsPressed()
	{
		return this.pressed;
	}

	public void SetPressed( bool value )
	{
		this.pressed = value;
	}

	public bool IsHovered()
	{
		return this.hovered;
	}

	public void SetHovered( bool value )
	{
		this.hovered = value;
	}

	#endregion
}
#pragma warning restore CS1591
