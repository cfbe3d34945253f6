/// <summary>
///   A strongly-typed resource class, for looking up localized resources.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class BitmapResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            resourceMan = new global::System.Resources.ResourceManager("TelegramNetIO.Resources", typeof(BitmapResources).Assembly);
        }
        return resourceMan;
    }
    
    /// <summary>
    ///   Returns the culture used for resource lookups.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    /// <summary>
    ///   Overrides the culture used for resource lookups.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    /// <summary>
    ///   The image resources are not in the repo: while they are missing, each image is a blank placeholder bitmap.
    /// </summary>
    private static System.Drawing.Bitmap GetBitmap(string name) {
        try {
            return (System.Drawing.Bitmap)GetResourceManager().GetObject(name, resourceCulture);
        } catch (global::System.Resources.MissingManifestResourceException) {
            return new System.Drawing.Bitmap(16, 16);
        }
    }
    
    /// <summary>
    ///   Looks up a localized resource of type System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetPrimaryBitmap() {
        return GetBitmap("TelegramNet");
    }
    
    /// <summary>
    ///   Looks up a localized resource of type System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetSecondaryBitmap() {
        return GetBitmap("TelegramNetLarge");
    }
}
