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

    /// <summary>The resources behind the generated accessors: every image is a blank bitmap.</summary>
    private sealed class BlankImageResources : System.Resources.ResourceManager
    {
        public BlankImageResources(string baseName, System.Reflection.Assembly assembly) : base(baseName, assembly)
        {
        }

        public override object GetObject(string name, System.Globalization.CultureInfo culture) => Blank();
    }
}
