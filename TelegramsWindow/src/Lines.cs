using System.Windows.Forms;

/// <summary>A sunken horizontal separator line of a dialog.</summary>
internal sealed class HorizontalLine : Label
{
    public HorizontalLine()
    {
        AutoSize = false;
        BorderStyle = BorderStyle.Fixed3D;
    }
}

/// <summary>A sunken vertical separator line of a dialog.</summary>
internal sealed class VerticalLine : Label
{
    public VerticalLine()
    {
        AutoSize = false;
        BorderStyle = BorderStyle.Fixed3D;
    }
}
