/*
 * A list of images that can dispose every image and then empty itself.
 */
#nullable enable

using System.Collections.Generic;
using System.Drawing;

internal sealed class DisposableImageList : List<Image>
{
	public void DisposeAndClear()
	{
		foreach (Image item in this)
		{
			item.Dispose();
		}
		Clear();
	}
}
