using System.Drawing;

/// <summary>
/// The part's images; the image resources are not in the repo, so each is a blank placeholder bitmap.
/// </summary>
internal static class ImageResources
{
	private static Bitmap Blank() { return new Bitmap(16, 16); }
	public static Bitmap GetBitmap01() { return Blank(); }
	public static Bitmap GetBitmap02() { return Blank(); }
	public static Bitmap GetBitmap04() { return Blank(); }
	public static Bitmap GetBitmap05() { return Blank(); }
	public static Bitmap GetBitmap06() { return Blank(); }
	public static Bitmap GetBitmap07() { return Blank(); }
	public static Bitmap GetBitmap08() { return Blank(); }
	public static Bitmap GetBitmap09() { return Blank(); }
	public static Bitmap GetBitmap10() { return Blank(); }
	public static Bitmap GetBitmap11() { return Blank(); }
}
