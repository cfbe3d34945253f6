using System.Drawing;

/// <summary>
/// The images the part's code asks for by name. The image files are not in the source: each is a blank placeholder bitmap.
/// </summary>
internal sealed partial class ActionIcons
{
    private static Bitmap Blank() => new Bitmap(16, 16);

    internal static Bitmap GetActiveImage() => Blank();
    internal static Bitmap GetIdleImage() => Blank();
    internal static Bitmap GetBlinkImage() => Blank();
    internal static Bitmap GetAddIcon() => Blank();
    internal static Bitmap GetEditIcon() => Blank();
    internal static Bitmap GetDeleteIcon() => Blank();
    internal static Bitmap GetUpIcon() => Blank();
    internal static Bitmap GetDownIcon() => Blank();
    internal static Bitmap amw() => Blank();
    internal static Bitmap GetMailImage() => Blank();
    internal static Bitmap amv() => Blank();
}

/// <summary>
/// The resources of the part's images and forms (not in the source): every image is a blank bitmap.
/// </summary>
internal sealed class BlankImageResources : System.ComponentModel.ComponentResourceManager
{
    public BlankImageResources(System.Type type) : base(type)
    {
    }

    public override object GetObject(string name) => new Bitmap(16, 16);

    public override object GetObject(string name, System.Globalization.CultureInfo culture) => new Bitmap(16, 16);
}
