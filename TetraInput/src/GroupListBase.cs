/*
 * Base for command processors that expose talk groups, both as a flat name lookup and as a region
 * tree. Each read of either view calls Connect first. Derived classes fill the two protected
 * dictionaries.
 */
using System.Collections.Generic;
using TetraInput.Models;
using TetraInput.Utils;

internal abstract class GroupListBase : CommandProcessorBase, IGroupList, IATBase
{
	protected GroupListBase(bool isExtended) : base(isExtended)
	{
		// Every group list runs in alternate mode from construction.
		this.SetAlternateMode(true);
	}

	protected static bool IsValidTsi(string msg, out string tsi)
	{
		tsi = TsiUtils.GetTsi(msg, StringTable.GetString2(444652328));
		// The extracted TSI is handed back even when it fails this check, and only exactly 15
		// characters passes.
		return tsi.Length == 15;
	}

	public IReadOnlyDictionary<string, GroupAndRegion> Groups
	{
		get
		{
			// A failed Connect yields null rather than an empty dictionary, so callers must check
			// for null.
			if (this.Connect() != OperationStatus.Success)
			{
				return null;
			}
			return this.GroupsByName;
		}
	}

	public IReadOnlyDictionary<string, RegionInfo> GroupsTree
	{
		get
		{
			if (this.Connect() != OperationStatus.Success)
			{
				return null;
			}
			return this.RegionsByName;
		}
	}

	protected readonly Dictionary<string, RegionInfo> RegionsByName = new Dictionary<string, RegionInfo>();

	protected readonly Dictionary<string, GroupAndRegion> GroupsByName = new Dictionary<string, GroupAndRegion>();
}
