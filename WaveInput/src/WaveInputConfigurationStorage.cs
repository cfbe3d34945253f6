/*
 * Keeps the wave-input settings in a configuration storage node: its own keys hold a flag, a
 * timeout and a section count, and each child section holds one FrequencyEntry. ApplyTemplate
 * registers the defaults each class lists in its template properties. Section names, made of a
 * fixed prefix plus a 0-based index, and the count key are kept in step when entries are added or
 * removed. A FrequencyEntry can live without storage and gets one through AttachStorage, after
 * which its setters write through.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BosMon;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Exceptions;
using BosMon.Prefs;

internal sealed class WaveInputConfigurationStorage : IBosMonConfigurationTemplate
{
	private IBosMonConfigurationStorage ivBosMonConfig;
	private bool ivDisableDebouncing;
	private int ivEmptyBufferTimeout;
	private List<FrequencyEntry> ivSets = new List<FrequencyEntry>();

	public WaveInputConfigurationStorage(IBosMonConfigurationStorage config)
	{
		ivBosMonConfig = config;
		// When this key holds 0 (read with default -1), consecutive sections prefix+0, prefix+1
		// and so on are counted up to the first gap. The Sections template reads that count, so it
		// is written before ApplyTemplate runs.
		if (ivBosMonConfig.ReadInteger(TextResources.GetText(1754064608), -1) == 0)
		{
			int i = 0;
			for (; ivBosMonConfig.SectionExists(TextResources.GetText(1754064625)+i.ToString()); i++) { }
			ivBosMonConfig.Write(TextResources.GetText(1754064579), i);
		}
		ivBosMonConfig.ApplyTemplate(this);
		ivDisableDebouncing = ivBosMonConfig.ReadBoolean(TextResources.GetText(1754064585));
		ivEmptyBufferTimeout = ivBosMonConfig.ReadInteger(TextResources.GetText(1754064548));
		// A non-positive timeout is logged and replaced by 30000, the same value the template
		// declares as default. It is not written back.
		if (ivEmptyBufferTimeout <= 0)
		{
			BosMonLog.WriteLine(LogSeverity.Error, TextResources.GetText(1754064565), TextResources.GetText(1754064518), TextResources.GetText(1754064530));
			ivEmptyBufferTimeout = 30000;
		}
		// When the stored count disagrees with the real number of sections, every section is
		// renamed to the prefix plus its position and the count is rewritten before the entries
		// are built.
		if (ivBosMonConfig.ReadInteger(TextResources.GetText(1754064579)) != ivBosMonConfig.Sections.Length)
		{
			FixConfigNames();
		}

		foreach (IBosMonConfigurationStorage storage in ivBosMonConfig.Sections)
		{
			ivSets.Add(new FrequencyEntry(storage));
		}
	}

	public bool IsEnabled()
	{
		return ivDisableDebouncing;
	}

	public void SetEnabled(bool val)
	{
		ivDisableDebouncing = val;
		ivBosMonConfig.Write(TextResources.GetText(1754064585), val);
	}

	public int GetPollInterval()
	{
		return ivEmptyBufferTimeout;
	}

	/// <summary>
	/// Unlike the constructor, which falls back to 30000, this setter rejects a non-positive value
	/// with an exception and stores nothing.
	/// </summary>
	public void SetPollInterval(int val)
	{
		if (val <= 0)
		{
			throw new BosMonArgumentException();
		}
		ivEmptyBufferTimeout = val;
		ivBosMonConfig.Write(TextResources.GetText(1754064548), val);
	}

	public FrequencyEntry[] GetProfiles()
	{
		// Returns a new array, so adding to or removing from it leaves the list untouched, but its
		// entries are the same objects.
		return ivSets.ToArray();
	}

	public void AddProfile(FrequencyEntry set)
	{
		int n = 0;
		n = ivSets.Count;

		// The new section is named after the current count, so with three entries it gets
		// prefix+3. AttachStorage then writes all of the entry's values into it.
		set.AttachStorage(ivBosMonConfig.AddSection(TextResources.GetText(1754064625) + n.ToString()));
		int index = -1;
		// Inserts before the first entry whose name sorts after the new one. With names A and C, a
		// new B lands at index 1, and an equal name goes after its equals. List order can thus
		// differ from section index order.
		for (int i = 0; i < ivSets.Count; i++)
		{
			if (String.Compare(set.GetName(), ivSets[i].GetName()) < 0)
			{
				index = i;
				break;
			}
		}
		if (index >= 0)
		{
			ivSets.Insert(index, set);
		}
		else
		{
			ivSets.Add(set);
		}
		ivBosMonConfig.Write(TextResources.GetText(1754064579), ivSets.Count);
	}

	public void RemoveProfile(FrequencyEntry set)
	{
		ivSets.Remove(set);
		ivBosMonConfig.RemoveSection(set.GetStorage().Name);
		ivBosMonConfig.Write(TextResources.GetText(1754064579), ivSets.Count);
		int i = 0;
		// After a section is removed, the remaining ones are renamed 0 to n-1 in the order
		// Sections lists them, so index-based names stay contiguous. The count is then rewritten
		// from the actual section total.
		foreach (IBosMonConfigurationStorage storage in ivBosMonConfig.Sections)
		{
			storage.Name = TextResources.GetText(1754064625) + i.ToString();
			i++;
		}
		ivBosMonConfig.Write(TextResources.GetText(1754064579), ivBosMonConfig.Sections.Length);
	}

	private void FixConfigNames()
	{
		for (int i = 0; i < ivBosMonConfig.Sections.Length; i++)
		{
			ivBosMonConfig.Sections[i].Name = TextResources.GetText(1754064625) + i.ToString();
		}
		ivBosMonConfig.Write(TextResources.GetText(1754064579), ivBosMonConfig.Sections.Length);
	}

	#region IBosMonConfigurationTemplate Members

	public TKeyVal<bool>[] BoolVariables
	{
		get
		{
			return new TKeyVal<bool>[] {
				new TKeyVal<bool>(TextResources.GetText(1754064585), true)
			};
		}
	}

	public TKeyVal<int>[] IntVariables
	{
		get
		{
			return new TKeyVal<int>[] {
				new TKeyVal<int>(TextResources.GetText(1754064579), 0),
				new TKeyVal<int>(TextResources.GetText(1754064548), 30000)
			};
		}
	}

	public TKeyVal<long>[] LongVariables
	{
		get
		{
			return null;
		}
	}

	public TKeyVal<string>[] StringVariables
	{
		get
		{
			return null;
		}
	}

	public TKeyVal<bool>[] Sections
	{
		get
		{
			// Declares one section per counted index with default false. A count of 0 or less
			// yields null rather than an empty array.
			int count = ivBosMonConfig.ReadInteger(TextResources.GetText(1754064579), 0);
			if (count > 0)
			{
				TKeyVal<bool>[] ret = new TKeyVal<bool>[count];
				for (int i = 0; i < count; i++)
				{
					ret[i] = new TKeyVal<bool>(TextResources.GetText(1754064625) + i.ToString(), false);
				}
				return ret;
			}
			return null;
		}
	}

	#endregion
}

internal sealed partial class FrequencyEntry : IBosMonConfigurationTemplate, ICloneable
{
	/// <summary>
	/// Null for entries built without storage until AttachStorage sets it.
	/// </summary>
	private IBosMonConfigurationStorage ivBosMonConfig;
	private ChannelKind ivOutMode;
	private int ivHashCode;
	private Guid ivUniqueID = Guid.Empty;
	private string ivDevice = String.Empty;
	private bool ivEnabled = true;
	private bool ivUseHardwareDebouncing = true;

	public FrequencyEntry(IBosMonConfigurationStorage set)
	{
		if (set == null) { throw new BosMonArgumentNullException(); }
		ivBosMonConfig = set;
		ivBosMonConfig.ApplyTemplate(this);
		LoadFromStorage();
	}

	/// <summary>
	/// Keeps the given id as it is and attaches no storage. The other constructors that take no
	/// storage draw a fresh random id.
	/// </summary>
	public FrequencyEntry(int hashCode, Guid uniqueID, ChannelKind outMode, string device, bool enabled)
	{
		ivHashCode = hashCode;
		ivUniqueID = uniqueID;
		ivOutMode = outMode;
		ivDevice = device;
		ivEnabled = enabled;
	}

	public FrequencyEntry(Guid uniqueID, ChannelKind outMode, string device, bool enabled)
	{
		ivUniqueID = uniqueID;
		ivOutMode = outMode;
		ivDevice = device;
		ivEnabled = enabled;
		MakeHashCode();
	}

	public FrequencyEntry()
	{
		MakeHashCode();
	}

	public void LoadFromStorage()
	{
		if (ivBosMonConfig != null)
		{
			ivUniqueID = new Guid(ivBosMonConfig.ReadString(TextResources.GetText(1754064711)));
			ivHashCode = ivBosMonConfig.ReadInteger(TextResources.GetText(1754064714));
			int mode = ivBosMonConfig.ReadInteger(TextResources.GetText(1754064625));
			ivDevice = ivBosMonConfig.ReadString(TextResources.GetText(1754064733));
			ivEnabled = ivBosMonConfig.ReadBoolean(TextResources.GetText(1754064683));
            ivUseHardwareDebouncing = ivBosMonConfig.ReadBoolean(TextResources.GetText(1754064701));
			try
			{
				ivOutMode = (ChannelKind)mode;
			}
			catch (Exception)
			{
				ivOutMode = ChannelKind.LeftRight;
			}
		}
        // An id of 0 (the template default) or below is replaced by a fresh random id, which
        // MakeHashCode writes back when storage is attached.
        if (ivHashCode <= 0)
		{
			MakeHashCode();
		}
	}

	public void SaveToStorage()
	{
		if (ivBosMonConfig != null)
		{
			ivBosMonConfig.Write(TextResources.GetText(1754064711), ivUniqueID.ToString());
			ivBosMonConfig.Write(TextResources.GetText(1754064683), ivEnabled);
			ivBosMonConfig.Write(TextResources.GetText(1754064625), (int)ivOutMode);
			ivBosMonConfig.Write(TextResources.GetText(1754064733), ivDevice);
			ivBosMonConfig.Write(TextResources.GetText(1754064714), ivHashCode);
            ivBosMonConfig.Write(TextResources.GetText(1754064701), ivUseHardwareDebouncing);
		}
	}

	public Guid GetGuid()
	{
		return ivUniqueID;
	}

	public void SetGuid(Guid id)
	{
		ivUniqueID = id;
		BosMonConfigurationTools.WriteIfNotNull(ivBosMonConfig, TextResources.GetText(1754064711), ivUniqueID.ToString());
	}

	public ChannelKind GetKind()
	{
		return ivOutMode;
	}

	public void SetKind(ChannelKind outMode)
	{
		ivOutMode = outMode;
		BosMonConfigurationTools.WriteIfNotNull(ivBosMonConfig, TextResources.GetText(1754064625), (int)ivOutMode);
	}

	public string GetName()
	{
		return ivDevice;
	}

	public void SetName(string device)
	{
		ivDevice = device;
		BosMonConfigurationTools.WriteIfNotNull(ivBosMonConfig, TextResources.GetText(1754064733), ivDevice);
	}

	public int GetId()
	{
		return ivHashCode;
	}

	public bool IsEnabled()
	{
		return ivEnabled;
	}

	public void SetEnabled(bool val)
	{
		ivEnabled = val;
		BosMonConfigurationTools.WriteIfNotNull(ivBosMonConfig, TextResources.GetText(1754064683), ivEnabled);
	}

    public bool IsVisible()
	{
        return ivUseHardwareDebouncing;
	}

    public void SetVisible(bool val)
	{
        ivUseHardwareDebouncing = val;
        BosMonConfigurationTools.WriteIfNotNull(ivBosMonConfig, TextResources.GetText(1754064701), ivUseHardwareDebouncing);
	}

	public IBosMonConfigurationStorage GetStorage()
	{
		return ivBosMonConfig;
	}

	public void AttachStorage(IBosMonConfigurationStorage config)
	{
		if (config == null)
		{
			throw new BosMonArgumentNullException();
		}
		ivBosMonConfig = config;
		// Registers the defaults in the new section, then SaveToStorage writes every field, so
		// values set while detached are kept.
		ivBosMonConfig.ApplyTemplate(this);
		SaveToStorage();
	}

	private void MakeHashCode()
	{
		// Derives the id from a new Guid's hash and flips its sign when negative, so -1234 becomes
		// 1234.
		int h = Guid.NewGuid().GetHashCode();
		if (h < 0) { h *= -1; }
		ivHashCode = h;
		if (ivBosMonConfig != null)
		{
			ivBosMonConfig.Write(TextResources.GetText(1754064714), h);
		}
	}

	#region IBosMonConfigurationTemplate Members

	public TKeyVal<bool>[] BoolVariables
	{
		get
		{
            return new TKeyVal<bool>[] {
				new TKeyVal<bool>(TextResources.GetText(1754064683), true),
                new TKeyVal<bool>(TextResources.GetText(1754064701), true)
            };
		}
	}

	public TKeyVal<int>[] IntVariables
	{
		get
		{
			return new TKeyVal<int>[] {
				new TKeyVal<int>(TextResources.GetText(1754064625), 0),
				new TKeyVal<int>(TextResources.GetText(1754064714), 0)
			};
		}
	}

	public TKeyVal<long>[] LongVariables
	{
		get
		{
			return null;
		}
	}

	public TKeyVal<string>[] StringVariables
	{
		get
		{
			return new TKeyVal<string>[] {
				new TKeyVal<string>(TextResources.GetText(1754064733), String.Empty),
				new TKeyVal<string>(TextResources.GetText(1754064711), String.Empty),
			};
		}
	}

	public TKeyVal<bool>[] Sections
	{
		get
		{
			return null;
		}
	}

	#endregion

	#region ICloneable Members

	public object Clone()
	{
		// The copy is shallow and shares ivBosMonConfig, so its setters write into the same
		// section as the original.
		return this.MemberwiseClone();
	}

	#endregion
}
