using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ImageResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal static ResourceManager GetResourceManager()
	{
		if (resourceManager == null)
		{
			resourceManager = new PlaceholderImages(ResourceStrings.GetString(-2076586575), typeof(ImageResources).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo value)
	{
		resourceCulture = value;
	}

	internal static Bitmap GetBitmap1()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076586556), resourceCulture);
	}

	internal static Bitmap GetBitmap2()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076586550), resourceCulture);
	}

	internal static Bitmap GetBitmap3()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076586532), resourceCulture);
	}

	internal static Bitmap GetBitmap4()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076586527), resourceCulture);
	}

	internal static Bitmap GetBitmap5()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076586509), resourceCulture);
	}

	internal static Bitmap GetBitmap6()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076587505), resourceCulture);
	}

	internal static Bitmap GetBitmap7()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076587504), resourceCulture);
	}

	internal static Bitmap GetBitmap8()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076587483), resourceCulture);
	}

	internal static Bitmap GetBitmap9()
	{
		return (Bitmap)GetResourceManager().GetObject(ResourceStrings.GetString(-2076587465), resourceCulture);
	}
}
