/*
 * Event data for showing a cell's tooltip; handlers may change the text or location, or set
 * Cancel, which starts false.
 */
using System.ComponentModel;
using System.Drawing;
using XPTable.Models;

namespace XPTable.Events;

public sealed class CellToolTipEventArgs : CancelEventArgs
{
	private string text = string.Empty;

	private Point location;

	private Cell source;

	public CellToolTipEventArgs(Cell source, Point location) : base(false)
	{
		this.SetSource(source);
		this.SetLocation(location);
		// The text starts as the cell's own ToolTipText.
		this.SetText(source.ToolTipText);
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string text)
	{
		this.text = text;
	}

	public Point GetLocation()
	{
		return this.location;
	}

	public void SetLocation(Point location)
	{
		this.location = location;
	}

	public Cell GetSource()
	{
		return this.source;
	}

	public void SetSource(Cell source)
	{
		this.source = source;
	}
}
