/*
 * Marks a drag-and-drop target row by drawing a one-pixel rectangle around the given bounds in a
 * configurable colour, red by default; ForeColor reads and sets that colour.
 */
using System.Drawing;
using XPTable.Models;

namespace XPTable.Renderers;

public sealed class DragDropRenderer : IDragDropRenderer
{
	private Color borderColor;

	public DragDropRenderer()
	{
		borderColor = Color.Red;
	}

	public DragDropRenderer(Color color)
	{
		borderColor = color;
	}

	public void PaintDragDrop(Graphics graphics, Row row, Rectangle bounds)
	{
		graphics.DrawRectangle(new Pen(borderColor), bounds);
	}

	public Color ForeColor
	{
		get { return borderColor; }
		set { borderColor = value; }
	}
}
