using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class Resources2
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal Resources2()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (resourceManager == null)
		{
			resourceManager = new ResourceManager(StringTable.gr(-264614000), typeof(Resources2).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return resourceCulture;
	}

	internal static void SetCulture(CultureInfo culture)
	{
		resourceCulture = culture;
	}

	internal static Bitmap GetBitmap()
	{
		// The image resource is not in the source: a blank placeholder stands in for it.
		try
		{
			return (Bitmap)GetResourceManager().GetObject(StringTable.gr(-264613907), resourceCulture);
		}
		catch (MissingManifestResourceException)
		{
			return new Bitmap(16, 16);
		}
	}
}
