/*
 * Loads server entries from configuration storage and saves them back. ReadConfiguration turns
 * each stored section whose "Type" is "bosmon" into a FilterableSource and skips the rest.
 * SetSections replaces the list and saves it at once through WriteConfiguration, which stores the
 * count under "Servers" and gives item i the section "srv"+i. The Sections property rebuilds those
 * section names from the stored count.
 */
using System.Collections.Generic;
using BosMon.Prefs;

internal sealed class SectionConfiguration : BosMonConfiguration
{
	private ConfigurationItem[] items;

	public ConfigurationItem[] GetSections()
	{
		return items;
	}

	public void SetSections(ConfigurationItem[] sections)
	{
		items = sections;
		WriteConfiguration();
	}

	/// <summary>
	/// Returns null rather than an empty array when the list is unset or no item's integer value
	/// equals kind.
	/// </summary>
	public ConfigurationItem[] FindSectionsByKind(int kind)
	{
		if (items == null)
		{
			return null;
		}
		List<ConfigurationItem> list = new List<ConfigurationItem>();
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].GetIntValue() == kind)
			{
				list.Add(items[i]);
			}
		}
		if (list.Count <= 0)
		{
			return null;
		}
		return list.ToArray();
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		List<ConfigurationItem> list = new List<ConfigurationItem>();
		foreach (IBosMonConfigurationStorage section in base.Storage.Sections)
		{
			string type = section.ReadString("Type", string.Empty);
			ConfigurationItem item = null;
			if (type == "bosmon")
			{
				item = new FilterableSource(section);
				list.Add(item);
			}
		}
		items = list.ToArray();
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		if (items == null || items.Length == 0)
		{
			base.Storage.Write("Servers", 0);
			base.Storage.ClearSections();
			return;
		}
		base.Storage.Write("Servers", items.Length);
		base.Storage.ClearSections();
		for (int i = 0; i < items.Length; i++)
		{
			// Each item's Storage is cleared and then set to a newly added section, so three items
			// end up on srv0, srv1 and srv2.
			items[i].Storage = null;
			if (base.Storage.SectionExists("srv" + i))
			{
				base.Storage.RemoveSection("srv" + i);
			}
			items[i].Storage = base.Storage.AddSection("srv" + i);
		}
	}

	public override TKeyVal<bool>[] Sections
	{
		get
		{
			int num = base.Storage.ReadInteger("Servers", 0);
			TKeyVal<bool>[] array = new TKeyVal<bool>[num];
			if (num <= 0)
			{
				return base.Sections;
			}
			for (int i = 0; i < num; i++)
			{
				array[i] = new TKeyVal<bool>("srv" + i, false);
			}
			return base.Merge(base.Sections, array);
		}
	}
}
