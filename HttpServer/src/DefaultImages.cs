using System.Drawing;

/// <summary>
/// The web server's images; they are not in the source, so these are blank placeholders.
/// </summary>
internal static class DefaultImages
{
	public static Icon GetStatusIcon()
	{
		using (Bitmap bitmap = new Bitmap(16, 16))
			return Icon.FromHandle(bitmap.GetHicon());
	}

	public static Image GetPlaceholderImage()
	{
		return new Bitmap(16, 16);
	}
}
