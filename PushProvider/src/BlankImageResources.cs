using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

/// <summary>
/// The part's image resource (not in the source): every image it asks for is a blank placeholder (a bitmap, or an
/// icon for "Icon").
/// </summary>
internal sealed class BlankImageResources : ResourceManager
{
    public BlankImageResources(string baseName, Assembly assembly) : base(baseName, assembly)
    {
    }

    public override object GetObject(string name, CultureInfo culture)
    {
        Bitmap blank = new Bitmap(16, 16);
        return name == "Icon" ? (object) Icon.FromHandle(blank.GetHicon()) : blank;
    }
}
