using System.Collections.Generic;

/// <summary>
/// Holds what the authentication modules found for a request, under each module's name, for the
/// modules after them.
/// </summary>
internal sealed class ItemHolder
{
	private readonly Dictionary<string, AccountContext> items = new Dictionary<string, AccountContext>();

	public void Set(string name, AccountContext value)
	{
		lock (items)
			items[name] = value;
	}

	public void Clear(string name)
	{
		lock (items)
			items.Remove(name);
	}

	/// <summary>
	/// The account context any module has set, or null.
	/// </summary>
	public AccountContext Get()
	{
		lock (items)
		{
			foreach (AccountContext item in items.Values)
				if (item != null)
					return item;
			return null;
		}
	}
}
