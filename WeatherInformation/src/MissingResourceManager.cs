using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

/// <summary>
/// The form resources (.resx) are not in the source: each object (the window's icon) stands in as none, a form's
/// image list as blank images.
/// </summary>
internal sealed class MissingResourceManager : ComponentResourceManager
{
	public MissingResourceManager(Type type) : base(type)
	{
	}

	public override object GetObject(string name)
	{
		return null;
	}

	public static Image[] BlankImages(int count)
	{
		return Enumerable.Range(0, count).Select(i => (Image)new Bitmap(16, 16)).ToArray();
	}
}
