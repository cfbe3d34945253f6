using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

/// <summary>
/// The part's image resource (not in the source): every image it asks for is a blank placeholder bitmap.
/// </summary>
internal sealed class BlankImageResources : ResourceManager
{
    public BlankImageResources(string baseName, Assembly assembly) : base(baseName, assembly)
    {
    }

    public override object GetObject(string name, CultureInfo culture) => new Bitmap(16, 16);
}
