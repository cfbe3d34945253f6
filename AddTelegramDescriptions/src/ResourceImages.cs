using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceImages
{
    private static ResourceManager _resourceManager;
    private static CultureInfo _culture;

    internal static ResourceManager GetResourceManager()
    {
        if (_resourceManager == null)
            _resourceManager = new ResourceManager(ResourceStrings.GetString(401554917), typeof(ResourceImages).Assembly);
        return _resourceManager;
    }

    internal static CultureInfo GetCulture()
    {
        return _culture;
    }

    internal static void SetCulture(CultureInfo culture)
    {
        _culture = culture;
    }

    internal static Bitmap GetBitmap1()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554926), _culture);
    }

    internal static Bitmap GetBitmap2()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554820), _culture);
    }

    internal static Bitmap GetBitmap3()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554830), _culture);
    }

    internal static Bitmap GetBitmap4()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554866), _culture);
    }

    internal static Bitmap GetBitmap5()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554849), _culture);
    }

    internal static Bitmap GetBitmap6()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401555028), _culture);
    }

    internal static Bitmap GetBitmap7()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401555008), _culture);
    }

    internal static Bitmap GetBitmap8()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401555071), _culture);
    }

    internal static Bitmap GetBitmap9()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554967), _culture);
    }

    internal static Bitmap GetBitmap10()
    {
        return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(401554945), _culture);
    }
}
