/*
 * Timestamped group lookup: groups by string key, plus a region tree keyed by string.
 */
using System.Collections.Generic;

namespace TetraInput.Models;

public interface IGroupList : IATBase
{
	IReadOnlyDictionary<string, GroupAndRegion> Groups { get; }

	IReadOnlyDictionary<string, RegionInfo> GroupsTree { get; }
}
