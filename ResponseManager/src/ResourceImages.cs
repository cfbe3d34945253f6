using System.Drawing;

/// <summary>
/// The part's button images: their resources are not in the source, so each is a blank placeholder bitmap.
/// </summary>
internal static class ResourceImages
{
	internal static Bitmap Add_16x16 => new Bitmap(16, 16);

	internal static Bitmap Edit_16x16 => new Bitmap(16, 16);

	internal static Bitmap Delete_16x16 => new Bitmap(16, 16);
}
