/*
 * Stores a rectangle as four edge coordinates instead of position and size, converting to and from
 * System.Drawing.Rectangle.
 */
using System.Drawing;


/// <summary>
/// Pseudo-Rechteck-Klasse
/// </summary>
internal struct EdgeRectangle
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public EdgeRectangle(int left,int top, int right, int bottom) {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public static EdgeRectangle FromRectangle(Rectangle rectangle){
        return new EdgeRectangle(rectangle.Left,rectangle.Top,rectangle.Right, rectangle.Bottom);
    }
    /// <summary>
    /// Example: x 10, w 5 gives Left 10 and Right 15; Right and Bottom are exclusive edges, like
    /// Rectangle.Right.
    /// </summary>
    public static EdgeRectangle FromPositionAndSize(int x, int y, int w, int h){
        return new EdgeRectangle(x,y,x+w,y+h);
    }

    public Rectangle ToRectangle(){
        // Width and height are recovered as edge differences, so FromRectangle followed by
        // ToRectangle returns the same rectangle.
        return new Rectangle(Left, Top, Right-Left, Bottom-Top);
    }
}
