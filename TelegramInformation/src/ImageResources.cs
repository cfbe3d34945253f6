/*
 * Lazily creates one ResourceManager and reads six bitmaps from it by fixed resource keys. Every
 * getter passes the culture stored by SetCulture, so a culture set once applies to all later image
 * reads.
 */
#pragma warning disable 1591

using System.Drawing;
using System.Globalization;
using System.Resources;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ImageResources {
    
    /// <summary>
    /// Created on the first GetResourceManager call and reused afterwards.
    /// </summary>
    private static ResourceManager resourceMan;
    
    /// <summary>
    /// Stays null until SetCulture is called. A null culture makes ResourceManager.GetObject fall
    /// back to the current UI culture.
    /// </summary>
    private static CultureInfo resourceCulture;
    
    internal static ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            // Uses the given base name and this class's assembly. Every bitmap getter below reads
            // through this one instance.
            resourceMan = new PlaceholderImages("NordeDor.Properties.Resources", typeof(ImageResources).Assembly);
        }
        return resourceMan;
    }
    
    internal static CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    internal static void SetCulture(CultureInfo culture) {
        resourceCulture = culture;
    }
    
    internal static Bitmap GetBitmapOne() {
        object obj = GetResourceManager().GetObject("image_Info", resourceCulture);
        // The cast throws if the stored object is not a Bitmap. A null result passes through the
        // cast unchanged.
        return ((Bitmap)(obj));
    }
    
    internal static Bitmap GetBitmapTwo() {
        object obj = GetResourceManager().GetObject("image_OK", resourceCulture);
        return ((Bitmap)(obj));
    }
    
    internal static Bitmap GetBitmapThree() {
        object obj = GetResourceManager().GetObject("image_Pumpe", resourceCulture);
        return ((Bitmap)(obj));
    }
    
    internal static Bitmap GetBitmapFour() {
        object obj = GetResourceManager().GetObject("image_Truck", resourceCulture);
        return ((Bitmap)(obj));
    }
    
    internal static Bitmap GetBitmapFive() {
        object obj = GetResourceManager().GetObject("image_Watch", resourceCulture);
        return ((Bitmap)(obj));
    }
    
    internal static Bitmap GetBitmapSix() {
        object obj = GetResourceManager().GetObject("image_Key", resourceCulture);
        return ((Bitmap)(obj));
    }
}

#pragma warning restore 1591
