using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

/// <summary>
/// The images' resource manager: the resource file is not in the repository, so each image it lacks is a blank
/// placeholder bitmap.
/// </summary>
internal sealed class PlaceholderImages : ResourceManager
{
    public PlaceholderImages(string baseName, Assembly assembly) : base(baseName, assembly)
    {
    }

    public override object GetObject(string name)
    {
        return GetObject(name, null);
    }

    public override object GetObject(string name, CultureInfo culture)
    {
        try
        {
            return base.GetObject(name, culture) ?? new Bitmap(16, 16);
        }
        catch (MissingManifestResourceException)
        {
            return new Bitmap(16, 16);
        }
    }
}
