/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ResourceIcons {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new PlaceholderImages(ResourceStrings.GetString(-2076587195), typeof(ResourceIcons).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static global::System.Globalization.CultureInfo GetResourceCulture() {
        return resourceCulture;
    }
    
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    internal static System.Drawing.Bitmap GetPocsagIcon() {
        object obj = GetResourceManager().GetObject(ResourceStrings.GetString(-2076587192), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetZveiIcon() {
        object obj = GetResourceManager().GetObject(ResourceStrings.GetString(-2076587170), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetSpareIcon() {
        object obj = GetResourceManager().GetObject(ResourceStrings.GetString(-2076587164), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetSdsLocationIcon() {
        object obj = GetResourceManager().GetObject(ResourceStrings.GetString(-2076587158), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetZveiDtmfFlaggedIcon() {
        object obj = GetResourceManager().GetObject(ResourceStrings.GetString(-2076587152), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap GetSpareIcon2() {
        object obj = GetResourceManager().GetObject(ResourceStrings.GetString(-2076587130), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
}
