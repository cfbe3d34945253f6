using System;
using BosMon.Collections;

internal sealed class SectionList : ObservableList<VersionedSettings>
{
	private MdiFormSettings m_Config;

	/// <summary>
	/// Creates a new list containing settings sections.
	/// </summary>
	/// <param name="config">The configuration object.</param>
	public SectionList(MdiFormSettings config)
	{
		if (config == null)
		{
			throw new ArgumentNullException();
		}

		this.m_Config = config;
	}

	/// <summary>
	/// Creates a new section in this list and returns it.
	/// </summary>
	/// <returns>The section that was just created.</returns>
	public VersionedSettings AddNewSection()
	{
		// The new section's name ends in the current count, so sections are numbered 0, 1, 2 in
		// the order they are added.
		int Index = this.Count;
		VersionedSettings section = new VersionedSettings(m_Config.Storage.AddSection(ResourceStrings.pe(-1305854633) + Index.ToString()));
		base.Add(section);
		return section;
	}
}
