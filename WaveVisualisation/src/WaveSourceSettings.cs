/*
 * Keeps the list of selected wave source ids and mirrors it into configuration storage. Each id is
 * stored in its own section, named WAVE0, WAVE1 and so on, with an Identifier value, and
 * NumSections holds the count. Every change rewrites all sections. Load drops sections that have
 * no valid identifier and renumbers the rest whenever the count disagrees with NumSections.
 */
using System;
using System.Collections.Generic;
using BosMon.Prefs;

internal sealed class WaveSourceSettings : IBosMonConfigurationTemplate {

	public WaveSourceSettings(IBosMonConfigurationStorage storage) {
		if (storage == null)
			throw new ArgumentNullException();

		this.storage = storage;
		// The template is applied before Load, so its Sections getter reads NumSections from the
		// storage as it stands at that point.
		this.storage.ApplyTemplate(this);

		this.Load();
	}

	public int[] GetSelectedIds() {
		return this.sources.ToArray();
	}

	/// <summary>
	/// Duplicates are ignored, and then nothing is saved.
	/// </summary>
	public void SelectId(int id) {
		if (!this.sources.Contains(id)) {
			this.sources.Add(id);
			this.Save();
		}
	}

	/// <summary>
	/// Saves even when the id was not in the list.
	/// </summary>
	public void DeselectId(int id) {
		this.sources.Remove(id);
		this.Save();
	}

	public void ClearSelection() {
		this.sources.Clear();
		this.Save();
	}

	/// <summary>
	/// Rewrites every section from the list. For example, sources [7, 3] become WAVE0 with
	/// Identifier 7, WAVE1 with Identifier 3, and NumSections 2.
	/// </summary>
	private void Save() {
		int identifier = 0;

		this.storage.ClearSections();

		foreach (int id in this.sources) {
			IBosMonConfigurationStorage section = this.storage.AddSection("WAVE" + identifier++.ToString());
            section.Write("Identifier", id);
		}

        this.storage.Write("NumSections", this.sources.Count);
	}

	private void Load() {
		this.sources.Clear();
        int numSections = this.storage.ReadInteger("NumSections");

        for (int i = 0; i < this.storage.Sections.Length; i++) {
            // A section whose Identifier reads below zero (the -1 default) is removed. Passing i--
            // hands that section over and then steps back, so the section that moves into index i
            // is still checked.
            int identifier = this.storage.Sections[i].ReadInteger("Identifier", -1);
            if (identifier >= 0)
                this.sources.Add(identifier);
            else
                this.storage.RemoveSection(this.storage.Sections[i--]);
        }

        // rename sections
        if(this.storage.Sections.Length != numSections) {
            for (int i = 0; i < this.storage.Sections.Length; i++) {
                this.storage.Sections[i].Name = "WAVE" + i.ToString();
            }

            this.storage.Write("NumSections", this.storage.Sections.Length);
        }
	}

	#region IBosMonConfigurationTemplate Member

	public TKeyVal<bool>[] BoolVariables {
		get { return null; }
	}

	public TKeyVal<int>[] IntVariables {
		get { return new TKeyVal<int>[] { new TKeyVal<int>("NumSections", 0) }; }
	}

	public TKeyVal<long>[] LongVariables {
		get { return null; }
	}

	public TKeyVal<string>[] StringVariables {
		get { return null; }
	}

	public TKeyVal<bool>[] Sections {
		get {
			// Declares WAVE0 through WAVE(n-1) from the stored NumSections; a count of zero yields
			// null instead of an empty array.
			int numSections = this.storage.ReadInteger("NumSections", 0);
			TKeyVal<bool>[] kv = new TKeyVal<bool>[numSections];
			if (numSections > 0) {
				for (int i = 0; i < numSections; i++)
					kv[i] = new TKeyVal<bool>("WAVE" + i.ToString(), false);

				return kv;
			}

			return null;
		}
	}
	#endregion

	private IBosMonConfigurationStorage storage;
	private List<int> sources = new List<int>();
}
