using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode]
internal sealed class ImageResources
{
    internal static ResourceManager GetResourceManager()
    {
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager("TetraInput.Properties.Resources", typeof(ImageResources).Assembly);
        }

        return resourceManager;
    }

    /// <summary>
    /// The image resources are not in the repo: while they are missing, each image is a blank placeholder bitmap.
    /// </summary>
    private static System.Drawing.Bitmap GetBitmap(string name, CultureInfo culture)
    {
        try
        {
            return (System.Drawing.Bitmap) GetResourceManager().GetObject(name, culture);
        }
        catch (MissingManifestResourceException)
        {
            return new System.Drawing.Bitmap(16, 16);
        }
    }

    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    
    internal static System.Drawing.Bitmap GetBitmapA()
    {
        return GetBitmap("anropstoner", resourceCulture);
    }
    

    internal static System.Drawing.Bitmap GetBitmapB()
    {
        return GetBitmap("VX-319", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapC()
    {
        return GetBitmap("talprat-bubbla", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapD()
    {
        return GetBitmap("talprat-bubbla-2", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapE()
    {
        return GetBitmap("vx-168", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapF()
    {
        return GetBitmap("v-553", resourceCulture);
    }
    

    private static ResourceManager resourceManager;
    private static CultureInfo resourceCulture;
}
