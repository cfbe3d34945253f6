/*
 * A mutable pair of integers that converts to and from System.Drawing.Point field by field.
 */
using System.Drawing;

internal struct PointInt
{
	public PointInt(int x, int y)
	{
		this.X = x;
		this.Y = y;
	}

	public static PointInt FromPoint(Point point)
	{
		return new PointInt(point.X, point.Y);
	}

	public Point ToPoint()
	{
		return new Point(this.X, this.Y);
	}

	public int X;

	public int Y;
}
