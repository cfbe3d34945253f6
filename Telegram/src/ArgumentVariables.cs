/*
 * Exposes an array of strings as variables. A key equal to one fixed resource name yields all
 * values joined, and a key matching the range pattern yields a slice joined with a separator. Any
 * other key, or a non-empty index, goes to the base collection's lookup.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using BosMon.Data.Variables;
using BosMon.Utils;

internal sealed class ArgumentVariables : ContainerVariablesCollection
{
	static Regex rangePattern = new Regex(ResourceStrings2.GetString(694528037));

	string[] values;

	public ArgumentVariables(string[] values, object container)
		: base(container)
	{
		this.values = values;
	}

	/// <summary>
	/// Group 1 gives the start and group 3 the end, and at least one of them must match. Group 3 is
	/// read only when group 2 matched; otherwise the end stays int.MaxValue. A zero, negative or
	/// reversed range fails.
	/// </summary>
	bool TryParseRange(string value, out int startIndex, out int endIndex)
	{
		startIndex = 1;
		endIndex = int.MaxValue;

		Match match = rangePattern.Match(value);

		if (!match.Success ||
			(!match.Groups[1].Success &&
			!match.Groups[3].Success))
			return false;

		if (match.Groups[1].Success)
			startIndex = int.Parse(match.Groups[1].Value);

		if(match.Groups[2].Success)
		{
			if (match.Groups[3].Success)
				endIndex = int.Parse(match.Groups[3].Value);
			else
				endIndex = int.MaxValue;
		}

		if ((startIndex <= 0) || (endIndex <= 0) || (startIndex > endIndex))
			return false;
			
		return true;
	}

	public override bool TryGetValue(string index, string key, out string value)
	{
		if ((index == null || index.Length == 0))
		{
			if (key == ResourceStrings2.GetString(694528093))
			{
				value = ArrayEx.Concat(ResourceStrings2.GetString(694522983), (IEnumerable<string>)values, true);
				return true;
			}
			else if (TryParseRange(key, out int startIndex, out int endIndex))
			{
				// The start is used directly as an array offset and the count is clamped to what
				// remains. For example, with four values and a start of 2 with no end, the count
				// becomes 2, giving values[2] and values[3].
				int start = startIndex;
				int count = endIndex - startIndex + 1;
				if ((count) > (values.Length - start))
					count = values.Length - start;

				value = ArrayEx.Concat(ResourceStrings2.GetString(694522983), values, start, count, false);

				return true;
			}
		}

		// Fallback to default behavior !
		return base.TryGetValue(index, key, out value);
	}
}
