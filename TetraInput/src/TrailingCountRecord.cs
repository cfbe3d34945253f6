/*
 * Pulls an integer count from responses with a static regex, using group 1 of the last match. Only
 * the first count that parses successfully is kept, and ToString reports it.
 */
using System.Text.RegularExpressions;

internal sealed class TrailingCountRecord : CommandProcessorBase
{
	public int? GetParsedCount()
	{
		return parsedCount;
	}

	private void SetParsedCount(int? value)
	{
		parsedCount = value;
	}

	protected override string GetRequiredPrefix()
    {
			return StringTable.GetString2(444650782);
		}

	protected override OperationStatus ExecuteCommand(string response)
	{
		MatchCollection matchCollection = TrailingCountRecord.Pattern.Matches(response);
		// Once a count is stored, later responses are still marked processed but never replace it;
		// a group that fails int.TryParse leaves it null, so a later response can still set it.
		if (GetParsedCount() == null && matchCollection.Count > 0)
		{
			int value;
			if (int.TryParse(matchCollection[matchCollection.Count - 1].Groups[1].Value, out value))
			{
				SetParsedCount(new int?(value));
			}
		}
		return MarkProcessed();
	}

	public override string GetName()
    {
			return StringTable.GetString2(444650856);
		}

	public override string GetVersion()
	{
		return StringTable.GetString2(444650817);
	}

	public override string ToString()
	{
		if (GetParsedCount() != null)
		{
			return string.Format(StringTable.GetString2(444650833), GetParsedCount());
		}
		return StringTable.GetString2(444650670);
	}

	private int? parsedCount;

	private static readonly Regex Pattern = new Regex(StringTable.GetString2(444650814));
}
