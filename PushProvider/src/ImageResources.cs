[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed class ImageResources
{
	private static System.Resources.ResourceManager _ResourceManager;
	private static System.Globalization.CultureInfo _Culture;

	internal static System.Resources.ResourceManager GetResourceManager()
	{
		if (_ResourceManager == null)
		{
			_ResourceManager = new BlankImageResources("PushProvider.Resources", typeof(ImageResources).Assembly);
		}
		return _ResourceManager;
	}

	internal static System.Globalization.CultureInfo GetCulture()
	{
		return _Culture;
	}

	internal static void SetCulture(System.Globalization.CultureInfo Culture)
	{
		_Culture = Culture;
	}

	internal static System.Drawing.Bitmap GetFirstBitmap()
	{
		return (System.Drawing.Bitmap)GetResourceManager().GetObject("Image1", _Culture);
	}

	internal static System.Drawing.Bitmap GetSecondBitmap()
	{
		return (System.Drawing.Bitmap)GetResourceManager().GetObject("Image2", _Culture);
	}

	internal static System.Drawing.Bitmap GetThirdBitmap()
	{
		return (System.Drawing.Bitmap)GetResourceManager().GetObject("Image3", _Culture);
	}

	internal static System.Drawing.Icon GetIcon()
	{
		return (System.Drawing.Icon)GetResourceManager().GetObject("Icon", _Culture);
	}
}
