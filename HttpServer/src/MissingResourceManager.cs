using System;
using System.ComponentModel;

/// <summary>
/// The form resources (.resx) are not in the source: each text stands in as its own name, each
/// object as none.
/// </summary>
internal sealed class MissingResourceManager : ComponentResourceManager
{
	public MissingResourceManager(Type type) : base(type)
	{
	}

	public override string GetString(string name)
	{
		return name;
	}

	public override object GetObject(string name)
	{
		return null;
	}
}
