/*
 * Adds an integer index to a LabeledEntry, and ToStringList appends it, formatted by
 * NumberPair.FormatId, after the base fields.
 */
using System;
using System.Collections.Generic;

internal sealed class IndexedFieldRecord : LabeledEntry
{
	public readonly int Index;

	public IndexedFieldRecord(long timestamp, int type, string data, int index) : base(timestamp, type, data)
	{
		Index = index;
	}

	public override List<string> ToStringList()
	{
		List<string> retVal = base.ToStringList();
		retVal.Add(NumberPair.FormatId(Index));
		return retVal;
	}
}
