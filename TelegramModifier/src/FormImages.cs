using System.Drawing;

/// <summary>
/// Images of the part's forms. The image files are not in the repository: each is a blank
/// placeholder bitmap of the tool strip's image size.
/// </summary>
internal sealed class FormImages {
	public object GetObject(string name) {
		return new Bitmap(18, 18);
	}
}
