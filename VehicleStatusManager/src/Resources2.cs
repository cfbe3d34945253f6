using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
internal sealed class Resources2
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            ResourceManager resourceManager = new ResourceManager("VehicleStatusManager.StatusInputPlugin", typeof(Resources2).Assembly);
            resourceMan = resourceManager;
        }
        return resourceMan;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    // The image resource is not in the source: a blank placeholder stands in for it.
    internal static Bitmap GetBitmap()
    {
        try
        {
            return (Bitmap)GetResourceManager().GetObject("StatusInput", resourceCulture);
        }
        catch (MissingManifestResourceException)
        {
            return new Bitmap(16, 16);
        }
    }
}
