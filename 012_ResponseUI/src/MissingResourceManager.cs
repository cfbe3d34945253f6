using System;
using System.ComponentModel;

/// <summary>
/// The form resources (.resx) are not in the source: each object (the window's icon) stands in as none.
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
}
