using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ImageResources2
{
	internal static ResourceManager GetResourceManager()
	{
		bool flag = ImageResources2.resourceManager == null;
		if (flag)
		{
			ResourceManager manager = new PlaceholderImages(ResourceStrings.GetString(-1305854386), typeof(ImageResources2).Assembly);
			ImageResources2.resourceManager = manager;
		}
		return ImageResources2.resourceManager;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return ImageResources2.resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo culture)
	{
		ImageResources2.resourceCulture = culture;
	}

	internal static Bitmap GetBitmap01()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305854381), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap02()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305854430), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap03()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305854415), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap04()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305854460), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap05()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305854444), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap06()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855513), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap07()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855510), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap08()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855490), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap09()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855539), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap10()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855533), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap11()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855583), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetBitmap12()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855564), ImageResources2.resourceCulture);
	}

	internal static Bitmap GetGripBitmap()
	{
		return (Bitmap)ImageResources2.GetResourceManager().GetObject(ResourceStrings.GetString(-1305855558), ImageResources2.resourceCulture);
	}

	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;
}
