/// <summary>
/// Mutable pair of integer width and height that converts to and from System.Drawing.Size by
/// copying both fields, with no validation or clamping.
/// </summary>
internal struct IntSize
{
    public int Width;
    public int Height;

    public IntSize(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public static IntSize FromSize(System.Drawing.Size size)
    {
        return new IntSize(size.Width, size.Height);
    }

    public System.Drawing.Size ToSize()
    {
        return new System.Drawing.Size(Width, Height);
    }
}
