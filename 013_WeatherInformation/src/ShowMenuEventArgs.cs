using System.ComponentModel;
using System.Drawing;

internal sealed class ShowMenuEventArgs : CancelEventArgs
{
	private string text = string.Empty;

	private Point location;

	private CellModel source;

	/// <summary>
	/// Starts uncancelled. The text is copied from the source here, so the source must not be null,
	/// and a later SetSource does not refresh it.
	/// </summary>
	public ShowMenuEventArgs(CellModel source, Point location) : base(false)
	{
		this.SetSource(source);
		this.SetLocation(location);
		this.SetText(source.drc);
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

	public CellModel GetSource()
	{
		return this.source;
	}

	public void SetSource(CellModel source)
	{
		this.source = source;
	}
}
