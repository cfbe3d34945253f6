using System.Drawing;

/// <summary>
/// The plug-in's images: their resources are not in the source, so each is a blank placeholder bitmap.
/// </summary>
internal static class ImageResources
{
	private static Bitmap Blank() => new Bitmap(16, 16);

	public static Image[] Blanks(int count)
	{
		var images = new Image[count];
		for (int i = 0; i < count; i++)
			images[i] = Blank();
		return images;
	}

	public static Image BrowserIcon() => Blank();

	public static Image GetActionImage() => Blank();

	public static Image GetMapImage() => Blank();

	public static Image Misc() => Blank();

	public static Image amo() => Blank();

	public static Image ams() => Blank();

	public static Image format => Blank();

	public static Image application_search => Blank();
}
