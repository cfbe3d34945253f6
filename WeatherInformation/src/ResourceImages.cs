using System.Drawing;
using System.IO;

/// <summary>
/// The plug-in's resources: the region lists ship as data files (data/*.csv, embedded); the images are
/// not in the source and are blank placeholders.
/// </summary>
internal static class ResourceImages
{
	public static byte[] GetCellArchive() => Read("cells.csv");
	public static byte[] GetWarningArchive() => Read("regions.csv");

	public static Image GetWarningIcon() => new Bitmap(16, 16);
	public static Image aiu() => new Bitmap(16, 16);
	public static Image siMinor() => new Bitmap(16, 16);
	public static Image siModerate() => new Bitmap(16, 16);
	public static Image siSevere() => new Bitmap(16, 16);
	public static Image siExtreme() => new Bitmap(16, 16);

	private static byte[] Read(string name)
	{
		using (Stream stream = typeof(ResourceImages).Assembly.GetManifestResourceStream(name))
		using (MemoryStream copy = new MemoryStream())
		{
			stream.CopyTo(copy);
			return copy.ToArray();
		}
	}
}
