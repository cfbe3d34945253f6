/*
 * Keeps a numbered list of access tag sections in configuration storage, each named
 * SectionBaseName plus a zero-based index, with their count stored under SectionCounter. The
 * in-memory list and the stored names are kept in step. Adding uses the next index, and removing
 * renames the rest to close the gap. Loading drops sections that fail to load, then compacts the
 * names and rewrites the counter.
 */
using System;
using System.Collections.Generic;

using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Utils;
using BosMon.Log;

internal sealed class SectionedConfiguration : BosMonConfiguration
{
	private List<AccessTagConfiguration> items = new List<AccessTagConfiguration>();
	public SectionedConfiguration(IBosMonConfigurationStorage baseStorage)
		: base(baseStorage)
	{ }

	public AccessTagConfiguration[] GetSectionArray()
	{
		return items.ToArray();
	}

	/// <summary>
	/// Walks indices 0 to max-1 and renames each existing section to the next free index, so gaps
	/// close and order is kept. For example, sections 0, 2 and 3 with max 4 become 0, 1 and 2, and
	/// 3 is returned.
	/// </summary>
	private static int CleanSections(IBosMonConfigurationStorage section, int counter, int max, string prefix)
	{
		int nonDeletedCount = 0;

		for (int i = 0; i < max; i++)
		{
			if (section.TryGetSection(prefix + i.ToString(), out IBosMonConfigurationStorage ic))
			{
				if (i != nonDeletedCount)
					ic.Name = prefix + nonDeletedCount.ToString();
				nonDeletedCount++;
			}
		}
		return nonDeletedCount;
	}

	private void WriteSectionCounter()
	{
		int nonDeletedCount = CleanSections(Storage, 0, Storage.ReadInteger(IConstants.SectionCounter), IConstants.SectionBaseName);
		Storage.Write(IConstants.SectionCounter, nonDeletedCount);
	}

	public AccessTagConfiguration AddSection()
	{
		int counter = items.Count;
		// A leftover section already at this index is removed, so the new one starts empty.
		if (Storage.SectionExists(IConstants.SectionBaseName + counter.ToString()))
			Storage.RemoveSection(IConstants.SectionBaseName + counter.ToString());
		AccessTagConfiguration link = new AccessTagConfiguration(Storage.AddSection(IConstants.SectionBaseName + counter.ToString()));
		items.Add(link);
		Storage.Write(IConstants.SectionCounter, items.Count);
		return link;
	}

	public void RemoveConfiguration(AccessTagConfiguration linkToDelete)
	{
		if (linkToDelete == null) throw new BosMonArgumentNullException();

		Storage.RemoveSection(linkToDelete.Storage.Name);
		items.Remove(linkToDelete);
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Storage.Name = IConstants.SectionBaseName + i.ToString();
		}
		Storage.Write(IConstants.SectionCounter, items.Count);
	}

	public void ClearSections()
	{
		// Only the in-memory list is cleared; stored sections and the counter are left as they
		// are.
		items.Clear();
	}

	public void LoadSections()
	{
		AccessTagConfiguration sc;

		// This local items is the stored count and shadows the list field, reached as this.items.
		// Loaded sections are appended to the list without clearing it first.
		int items = Storage.ReadInteger(IConstants.SectionCounter);
		for (int i = 0; i < items; i++)
		{
			if (Storage.TryGetSection(IConstants.SectionBaseName + i.ToString(), out IBosMonConfigurationStorage section))
			{
				try {
					AccessTagConfiguration newLink = new AccessTagConfiguration(section);
					sc = newLink;
					this.items.Add(sc);
				} catch (Exception ex)
				{
					BosMonLog.WriteLine(LogSeverity.Warning, nameof(SectionedConfiguration), nameof(LoadSections), "The AudioSource configuration has errors: " + ex.Message);
					Storage.RemoveSection(section.Name);
				}
			}
		}

		// The counts differ when a section was missing or threw while loading.
		if (this.items.Count != items)
		{
			WriteSectionCounter();
		}
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		LoadSections();
	}

	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			return Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(IConstants.SectionCounter, 0) });
		}
	}

	public override TKeyVal<bool>[] Sections
	{
		get
		{
			int items = Storage.ReadInteger(IConstants.SectionCounter, 0);
			List<TKeyVal<bool>> sectionsList = new List<TKeyVal<bool>>(items);
			for (int i = 0; i < items; i++)
				sectionsList.Add(new TKeyVal<bool>(IConstants.SectionBaseName + i.ToString(), true));

			return Merge(sectionsList.ToArray(), base.Sections);
		}
	}
}
