using System;
using System.Collections.Generic;

using BosMon.Data.Descriptions;
using BosMon.Exceptions;

internal class DescriptionMapper
{
	/// <summary>
	/// Wandelt alle nicht leeren Beschreibungen mit der angegebenen Funktion um.
	/// </summary>
	public static IEnumerable<IRecord> MapDescriptions<T>(Func<T, IRecord> mapper, IEnumerable<T> source) where T : IDescription
	{
		if (mapper == null)
			throw new BosMonArgumentNullException();

		// Runs lazily: the mapper null check and the loop only execute when the result is
		// enumerated.
		foreach (T description in source)
		{
			// Null and empty descriptions are skipped, so the output can be shorter than the
			// source.
			if (description == null || description.IsEmpty())
				continue;

			yield return mapper(description);
		}
	}
}
