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
        return (System.Drawing.Bitmap) GetResourceManager().GetObject("anropstoner", resourceCulture);
    }
    

    internal static System.Drawing.Bitmap GetBitmapB()
    {
        return (System.Drawing.Bitmap) GetResourceManager().GetObject("VX-319", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapC()
    {
        return (System.Drawing.Bitmap) GetResourceManager().GetObject("talprat-bubbla", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapD()
    {
        return (System.Drawing.Bitmap) GetResourceManager().GetObject("talprat-bubbla-2", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapE()
    {
        return (System.Drawing.Bitmap) GetResourceManager().GetObject("vx-168", resourceCulture);
    }

    internal static System.Drawing.Bitmap GetBitmapF()
    {
        return (System.Drawing.Bitmap) GetResourceManager().GetObject("v-553", resourceCulture);
    }
    

    private static ResourceManager resourceManager;
    private static CultureInfo resourceCulture;
}
