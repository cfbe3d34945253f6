using System.Drawing;
using BosMon.Data.Telegrams;

internal sealed class BorderPainter : IRowPainter
{
	private Color borderColor;

	/// <summary>
	/// Without an argument the border is red.
	/// </summary>
	public BorderPainter()
	{
		borderColor = Color.Red;
	}

	public BorderPainter(Color color)
	{
		borderColor = color;
	}

	/// <summary>
	/// Draws a one-pixel outline around the given bounds in the current border colour.
	/// </summary>
	public void __nedd6408aeecd5ccb85dc9d8a(Graphics graphics, ChannelItem row, Rectangle bounds)
	{
		graphics.DrawRectangle(new Pen(borderColor), bounds);
	}

	public Color GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(Color color)
	{
		borderColor = color;
	}
}
