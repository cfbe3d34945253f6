/*
 * Exposes a string dictionary as a VariablesCollection, answering each lookup by variable name
 * alone through the dictionary's TryGetValue.
 */
using System.Collections.Generic;
using BosMon.Data.Variables;
using BosMon.Exceptions;

internal sealed class DictionaryVariablesCollection : VariablesCollection
{
	private IDictionary<string, string> names;
	public DictionaryVariablesCollection(IDictionary<string, string> names)
	{
		if (names == null) throw new BosMonArgumentNullException();
		this.names = names;
	}
	public override bool TryGetValue(string section, string name, out string value)
	{
		return names.TryGetValue(name, out value);
	}
}
