using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Images of the part's forms in place of their resource files, which are not in the repository: each image is a
/// blank placeholder bitmap (an image list gets as many as its form names); windows get the default icon.
/// </summary>
internal sealed class FormImages
{
	public Placeholder GetObject(string name)
	{
		return new Placeholder();
	}

	/// <summary>An image list's stream: count blank images (Mono's streamers of new lists carry none).</summary>
	public void GetImageStream(string name, ImageList list, int count)
	{
		for (int i = 0; i < count; i++)
			list.Images.Add(new Bitmap(16, 16));
	}

	internal sealed class Placeholder
	{
		public static explicit operator Image(Placeholder p) => new Bitmap(16, 16);
		public static explicit operator Icon(Placeholder p) => null;
	}
}
