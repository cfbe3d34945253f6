/*
 * Serves the toolbar and window bitmaps from an embedded resource set, through one ResourceManager
 * that is created on first use and kept in a static field. Each getter takes a resource name from
 * StringTable and passes it, with the shared culture, to GetBitmap. GetBitmap casts the looked-up
 * object to a Bitmap. If the manifest resource cannot be found, it returns a new 16x16 bitmap
 * instead. SetCulture changes the culture for every later lookup.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
internal sealed class ImageResources {
    /// <summary>
    /// Null until the first GetResourceManager call, then reused by all lookups.
    /// </summary>
    private static System.Resources.ResourceManager resourceManager;
    /// <summary>
    /// Null by default, which makes ResourceManager use the current UI culture.
    /// </summary>
    private static System.Globalization.CultureInfo culture;

    internal static System.Resources.ResourceManager GetResourceManager() {
        if (resourceManager == null) {
            // The base name comes from StringTable, and resources are searched in the assembly
            // that holds this class.
            resourceManager = new System.Resources.ResourceManager(StringTable.Get(831891602), typeof(ImageResources).Assembly);
        }

        return resourceManager;
    }

    /// <summary>
    /// The image resources are not in the repo: while they are missing, each image is a blank placeholder bitmap.
    /// </summary>
    private static System.Drawing.Bitmap GetBitmap(string name, System.Globalization.CultureInfo culture) {
        try {
            // A name that is absent from a present resource set yields null, which the cast passes
            // on, so the caller gets null rather than the placeholder.
            return (System.Drawing.Bitmap)GetResourceManager().GetObject(name, culture);
        } catch (MissingManifestResourceException) {
            // Each failed call builds a separate bitmap, owned by the caller.
            return new System.Drawing.Bitmap(16, 16);
        }
    }

    internal static System.Globalization.CultureInfo GetCulture() {
        return culture;
    }

    internal static void SetCulture(System.Globalization.CultureInfo value) {
        culture = value;
    }

    internal static System.Drawing.Bitmap GetStartBitmap() {
        return GetBitmap(StringTable.Get(831891559), culture);
    }

    internal static System.Drawing.Bitmap GetStopBitmap() {
        return GetBitmap(StringTable.Get(831891577), culture);
    }

    internal static System.Drawing.Bitmap GetRefreshBitmap() {
        return GetBitmap(StringTable.Get(831891535), culture);
    }

    internal static System.Drawing.Bitmap GetSaveBitmap() {
        return GetBitmap(StringTable.Get(831891536), culture);
    }

    internal static System.Drawing.Bitmap GetOpenBitmap() {
        return GetBitmap(StringTable.Get(831891492), culture);
    }

    internal static System.Drawing.Bitmap GetCloseBitmap() {
        return GetBitmap(StringTable.Get(831891515), culture);
    }

    internal static System.Drawing.Bitmap GetMapBitmap() {
        return GetBitmap(StringTable.Get(831891463), culture);
    }

    internal static System.Drawing.Bitmap GetChartBitmap() {
        return GetBitmap(StringTable.Get(831891474), culture);
    }

    internal static System.Drawing.Bitmap GetPortBitmap() {
        return GetBitmap(StringTable.Get(831891936), culture);
    }

    internal static System.Drawing.Bitmap GetSignalBitmap() {
        return GetBitmap(StringTable.Get(831891958), culture);
    }
}
