using System.Drawing;

/// <summary>
/// The action images of the global-namespace layer; the image resources are not in the repository, so each is a
/// blank placeholder bitmap.
/// </summary>
internal static class ImageResources
{
    internal static Bitmap GetBitmapTwo() => new Bitmap(24, 24);

    internal static Bitmap GetBitmapThree() => new Bitmap(24, 24);
}
