/*
 * Persists one profile's settings in an inherited key-value configuration store and models the
 * items stored under it. Scalar setters update a field and write its key at once. The two array
 * setters rebuild numbered subsections for each template or item while saving is suspended.
 * ReadConfiguration rebuilds both arrays from those subsections, creating each item from its
 * stored kind code through TryCreateItem, and WriteConfiguration writes the counts and scalars
 * back. A provider creates, edits and removes TCP telegram inputs on a bridge, a preferences panel
 * is an empty Windows Forms control, and ConfigItem is the base for stored items, mirroring most
 * setters into its storage when it has one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.Utils;
using BosMon.Log;

internal sealed partial class ProfileConfiguration : BosMonConfiguration
{
	/// <summary>
	/// Each template is bound to a numbered subsection. ReadConfiguration always leaves an array
	/// here, possibly empty, while SetSections(null) leaves null.
	/// </summary>
	private NotificationTemplate[] sections;

	private ConfigItem[] items;

	private bool enabled;

	private int databaseId;

	private string label;

	private int archiveCount;

	private ConfigMode mode;

	/// <summary>
	/// Read from one string split on commas with empty entries dropped, so empty tags are not
	/// restored.
	/// </summary>
	private string[] tags;

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
		base.Write(StringTable.Get(757337881), value);
	}

	public int GetDatabaseId()
	{
		return this.databaseId;
	}

	public void SetDatabaseId(int value)
	{
		this.databaseId = value;
		base.Write(StringTable.Get(757338097), value);
	}

	public int GetArchiveCount()
	{
		return this.archiveCount;
	}

	public void SetArchiveCount(int value)
	{
		this.archiveCount = value;
		base.Write(StringTable.Get(757338087), value);
	}

	public ConfigMode GetMode()
	{
		return this.mode;
	}

	public void SetMode(ConfigMode value)
	{
		this.mode = value;
		base.Write(StringTable.Get(757338077), (int)value);
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
		base.Write(StringTable.Get(757338061), value);
	}

	public string[] GetTags()
	{
		return this.tags;
	}

	public void SetTags(string[] value)
	{
		this.tags = value;
		base.Write(StringTable.Get(757338000), ArrayEx.Concat(StringTable.Get(757338363), value));
	}

	public NotificationTemplate[] GetSections()
	{
		return this.sections;
	}

	public void SetSections(NotificationTemplate[] value)
	{
		// Saving is deferred until ResumeSave in the finally block, which runs even if removing or
		// adding a subsection throws.
		base.SuspendSave();
		try
		{
			// Old templates release their subsections and drop their storage reference first, so a
			// template left out of the new array stops writing to the store.
			if (this.sections != null)
			{
				foreach (NotificationTemplate section in this.sections)
				{
					if (section.GetStorage() != null)
					{
						base.RemoveSection(section.GetStorage());
						section.SetStorage(null);
					}
				}
			}
			if (value != null)
			{
				int index = 0;
				foreach (NotificationTemplate section in value)
				{
					// A subsection already at this index is removed before it is re-added, so the
					// new one starts empty. For three templates, subsections 0, 1 and 2 are built
					// and the count key gets 3.
					if (base.SectionExists(StringTable.Get(757338011) + index.ToString()))
					{
						base.RemoveSection(StringTable.Get(757338011) + index.ToString());
					}
					IBosMonConfigurationStorage storage = base.AddSection(StringTable.Get(757338011) + index.ToString());
					section.SetStorage(storage);
					index++;
				}
				base.Write(StringTable.Get(757337996), value.Length);
			}
			else
			{
				// With null, the count becomes 0, the old subsections are already gone and the
				// field becomes null.
				base.Write(StringTable.Get(757337996), 0);
			}
			this.sections = value;
		}
		finally
		{
			base.ResumeSave();
		}
	}

	public ConfigItem[] GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// Follows the same steps as SetSections, but with the item prefix and the item count key.
	/// </summary>
	public void SetItems(ConfigItem[] value)
	{
		base.SuspendSave();
		try
		{
			if (this.items != null)
			{
				foreach (ConfigItem item in this.items)
				{
					if (item.GetStorage() != null)
					{
						base.RemoveSection(item.GetStorage());
						item.SetStorage(null);
					}
				}
			}
			if (value != null)
			{
				int index = 0;
				foreach (ConfigItem item in value)
				{
					if (base.SectionExists(StringTable.Get(757337185) + index.ToString()))
					{
						base.RemoveSection(StringTable.Get(757337185) + index.ToString());
					}
					IBosMonConfigurationStorage storage = base.AddSection(StringTable.Get(757337185) + index.ToString());
					// ConfigItem.SetStorage calls SaveState, so the item's uid, enabled flag,
					// label and kind are written into its fresh subsection straight away.
					item.SetStorage(storage);
					index++;
				}
				base.Write(StringTable.Get(757337169), value.Length);
			}
			else
			{
				base.Write(StringTable.Get(757337169), 0);
			}
			this.items = value;
		}
		finally
		{
			base.ResumeSave();
		}
	}

	/// <summary>
	/// Maps the stored kind code to a subclass: 1 and 5 share ConfigurationTemplate2, 6 and 7 share
	/// RangeAlarmSettingsTemplate, and 3 gives DemodSettingsTemplate. A missing key reads -1, so
	/// that code and any other unlisted one is logged as an error and returns false, and
	/// ReadConfiguration then skips the item.
	/// </summary>
	private bool TryCreateItem(IBosMonConfigurationStorage storage, out ConfigItem item)
	{
		item = null;
		int kind = storage.ReadInteger(StringTable.Get(757337806), -1);
		switch (kind)
		{
		case 1:
		case 5:
			item = new ConfigurationTemplate2(storage);
			return true;
		case 2:
			item = new ConfigurationTemplate3(storage);
			return true;
		case 3:
			item = new DemodSettingsTemplate(storage);
			return true;
		case 4:
			item = new ConfigurationTemplate(storage);
			return true;
		case 6:
		case 7:
			item = new RangeAlarmSettingsTemplate(storage);
			return true;
		}
		BosMonLog.WriteLine(LogSeverity.Error, StringTable.Get(757350392), StringTable.Get(757337157), StringTable.Get(757337148) + kind.ToString());
		return false;
	}

	/// <summary>
	/// Only 0, 1 and 2 are accepted. A stored 5 or -1 returns the fallback, so the field never
	/// holds an undefined enum value.
	/// </summary>
	private ConfigMode ValidateMode(ConfigMode fallback, int value)
	{
		if (value < 0 || value >= 3)
		{
			return fallback;
		}
		return (ConfigMode)value;
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		int sectionIndex, itemIndex;
		List<NotificationTemplate> sectionList = new List<NotificationTemplate>();
		List<ConfigItem> itemList = new List<ConfigItem>();
		int sectionCount = base.ReadInteger(StringTable.Get(757337996));
		this.enabled = base.ReadBoolean(StringTable.Get(757337881));
		int itemCount;
		// Missing indexes are skipped and failed template constructions are swallowed, so the
		// array can be shorter than the stored count. For example, a count of 3 with subsection 1
		// missing yields two templates at positions 0 and 1, and a later SetSections renumbers
		// their subsections.
		for (sectionIndex = 0; sectionIndex < sectionCount; sectionIndex++)
		{
			if (base.SectionExists(StringTable.Get(757338011) + sectionIndex.ToString()))
			{
				try
				{
					NotificationTemplate section = new NotificationTemplate(base.GetSection(StringTable.Get(757338011) + sectionIndex.ToString()));
					sectionList.Add(section);
				}
				catch (Exception)
				{
				}
			}
		}
		this.sections = sectionList.ToArray();
		// Items follow the same path, but construction failures are logged as warnings with the
		// exception message, and unknown kinds are dropped inside TryCreateItem.
		for (itemCount = base.ReadInteger(StringTable.Get(757337169)), itemIndex = 0; itemIndex < itemCount; itemIndex++)
		{
			if (base.SectionExists(StringTable.Get(757337185) + itemIndex.ToString()))
			{
				try
				{
					ConfigItem item;
					if (this.TryCreateItem(base.GetSection(StringTable.Get(757337185) + itemIndex.ToString()), out item))
					{
						itemList.Add(item);
					}
				}
				catch (Exception ex)
				{
					BosMonLog.WriteLine(LogSeverity.Warning, StringTable.Get(757350392), StringTable.Get(757339024), StringTable.Get(757347423) + ex.Message);
				}
			}
		}
		this.items = itemList.ToArray();
		this.databaseId = base.ReadInteger(StringTable.Get(757338097));
		this.label = base.ReadString(StringTable.Get(757338061));
		this.archiveCount = base.ReadInteger(StringTable.Get(757338087));
		// An out-of-range stored mode falls back to ConfigMode.Line.
		this.mode = this.ValidateMode(ConfigMode.Line, base.ReadInteger(StringTable.Get(757338077)));
		this.tags = base.ReadString(StringTable.Get(757338000)).Split(new char[]
		{ ',' }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Only counts and scalars are written here, with counts taken from the in-memory arrays and 0
	/// when an array is null. Subsection contents are written by each template or item through its
	/// own storage.
	/// </summary>
	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		base.Write(StringTable.Get(757337996), this.sections != null ? this.sections.Length : 0);
		base.Write(StringTable.Get(757337169), this.items != null ? this.items.Length : 0);
		base.Write(StringTable.Get(757337881), this.enabled);
		base.Write(StringTable.Get(757338097), this.databaseId);
		base.Write(StringTable.Get(757338061), this.label);
		base.Write(StringTable.Get(757338087), this.archiveCount);
		base.Write(StringTable.Get(757338077), (int)this.mode);
		base.Write(StringTable.Get(757338000), ArrayEx.Concat(StringTable.Get(757338363), this.tags));
	}

	public override TKeyVal<bool>[] BoolVariables
	{
		get
		{
			return new TKeyVal<bool>[]
			{
				new TKeyVal<bool>(StringTable.Get(757337881), false)
			};
		}
	}

	/// <summary>
	/// Listed defaults: both counts 0, database id -1, archive count 1000 and mode 2.
	/// </summary>
	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			return new TKeyVal<int>[]
			{
				new TKeyVal<int>(StringTable.Get(757337996), 0),
				new TKeyVal<int>(StringTable.Get(757337169), 0),
				new TKeyVal<int>(StringTable.Get(757338097), -1),
				new TKeyVal<int>(StringTable.Get(757338087), 1000),
				new TKeyVal<int>(StringTable.Get(757338077), 2)
			};
		}
	}

	public override TKeyVal<long>[] LongVariables
	{
		get
		{
			return null;
		}
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			return new TKeyVal<string>[]
			{
				new TKeyVal<string>(StringTable.Get(757338061), StringTable.Get(757337114)),
				new TKeyVal<string>(StringTable.Get(757338000), string.Empty)
			};
		}
	}

	/// <summary>
	/// Builds the names of the numbered subsections from the stored counts rather than the
	/// in-memory arrays, templates first and then items. Counts of 2 and 1 give three names:
	/// template prefix plus 0 and 1, then item prefix plus 0.
	/// </summary>
	public override TKeyVal<bool>[] Sections
	{
		get
		{
			List<TKeyVal<bool>> list;
			int sectionIndex, itemIndex;
			int sectionCount = base.ReadInteger(StringTable.Get(757337996), 0);
			int itemCount = base.ReadInteger(StringTable.Get(757337169), 0);
			list = new List<TKeyVal<bool>>(sectionCount + itemCount);
			for (sectionIndex = 0; sectionIndex < sectionCount; sectionIndex++)
			{
				list.Add(new TKeyVal<bool>(StringTable.Get(757338011) + sectionIndex.ToString(), false));
			}
			for (itemIndex = 0; itemIndex < itemCount; itemIndex++)
			{
				list.Add(new TKeyVal<bool>(StringTable.Get(757337185) + itemIndex.ToString(), false));
			}
			return list.ToArray();
		}
	}
}

/// <summary>
/// Lets the input-selection UI create, edit and delete TCP telegram inputs on the bridge, where
/// each input's owner is a DemodSettingsTemplate.
/// </summary>
internal sealed class TelegramInputProvider : ITelegramInputProvider
{
	private TelegramBridge bridge;

	public TelegramInputProvider(TelegramBridge bridge)
	{
		this.bridge = bridge;
	}

	public Image Image
	{
		get
		{
			return BitmapResources.GetSecondaryBitmap();
		}
	}

	public string Name
	{
		get
		{
			return StringTable.Get(757339761);
		}
	}

	public string Category
	{
		get
		{
			return StringTable.Get(757342419);
		}
	}

	public string Description
	{
		get
		{
			return StringTable.Get(757339748);
		}
	}

	/// <summary>
	/// The casts throw InvalidCastException if the source is not a TcpTelegramInput or its owner is
	/// not a DemodSettingsTemplate. On any result other than OK, nothing is copied back and the
	/// input is not re-attached.
	/// </summary>
	public DialogResult EditSettings(ITelegramSource source)
	{
		TcpTelegramInput input = (TcpTelegramInput)source;
		DemodSettingsTemplate settings = (DemodSettingsTemplate)input.GetOwner();
		DemodConfigDialog dialog = new DemodConfigDialog(settings);
		DialogResult result = dialog.ShowDialog();
		if (result == DialogResult.OK)
		{
			settings.CopyFrom(dialog.GetSettings());
			this.bridge.AttachModule(input);
		}
		return result;
	}

	/// <summary>
	/// New settings start from DemodSettingsTemplate defaults, and the input is registered with the
	/// bridge before it is returned.
	/// </summary>
	public ITelegramSource CreateSettings()
	{
		DemodSettingsTemplate settings = new DemodSettingsTemplate();
		TcpTelegramInput input = new TcpTelegramInput(this.bridge, settings);
		this.bridge.AddModule(input, false);
		return input;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		TcpTelegramInput input = (TcpTelegramInput)source;
		this.bridge.RemoveModule(input);
	}
}

/// <summary>
/// Holds no settings of its own: loading and resetting do nothing, and saving always reports
/// success.
/// </summary>
internal sealed class PreferencesPanel : UserControl, IPreferencesUserControl
{
	private TelegramBridge bridge;

	private IContainer components;

	public PreferencesPanel(TelegramBridge bridge)
	{
		// A null bridge is rejected before the controls are built.
		if (bridge == null)
		{
			throw new BosMonArgumentNullException();
		}
		this.bridge = bridge;
		this.InitializeComponent();
	}

	public void LoadSettings()
	{
	}

	public bool SaveSettings()
	{
		return true;
	}

	public void Reset()
	{
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		base.SuspendLayout();
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Name = StringTable.Get(757343298);
		this.Size = new Size(400, 350);
		base.ResumeLayout(false);
	}
}

internal partial class ConfigItem
{
	private int uid;

	private ItemKind kind;

	/// <summary>
	/// New items start enabled, with the table label and a threshold of -1.
	/// </summary>
	private bool enabled = true;

	private IBosMonConfigurationStorage storage;

	private string label = StringTable.Get(757337809);

	private long threshold = -1L;

	/// <summary>
	/// Storage is still null here, so AssignNewUid only sets the field.
	/// </summary>
	public ConfigItem(ItemKind kind)
	{
		this.AssignNewUid();
		this.kind = kind;
	}

	/// <summary>
	/// Only storage and kind are set, and uid, label and enabled keep their field defaults. A null
	/// storage throws.
	/// </summary>
	public ConfigItem(IBosMonConfigurationStorage storage, ItemKind kind)
	{
		if (storage == null)
		{
			throw new BosMonArgumentNullException();
		}
		this.storage = storage;
		this.kind = kind;
	}

	public virtual long GetThreshold()
	{
		return this.threshold;
	}

	/// <summary>
	/// The threshold lives only in memory: this setter, SaveState and LoadState never touch the
	/// store, though CopyFrom copies it.
	/// </summary>
	public virtual void SetThreshold(long value)
	{
		this.threshold = value;
	}

	public virtual bool GetEnabled()
	{
		return this.enabled;
	}

	public virtual void SetEnabled(bool value)
	{
		this.enabled = value;
		IBosMonConfigurationStorage storage = this.storage;
		if (storage != null)
		{
			storage.Write(StringTable.Get(757338327), value);
		}
	}

	public virtual int GetUid()
	{
		return this.uid;
	}

	/// <summary>
	/// A uid of 0 or less throws before the field changes.
	/// </summary>
	public virtual void SetUid(int value)
	{
		if (value <= 0)
		{
			throw new BosMonArgumentException();
		}
		this.uid = value;
		// Reads storage through the virtual GetStorage, so a subclass override decides where the
		// uid is written.
		IBosMonConfigurationStorage storage = this.GetStorage();
		if (storage != null)
		{
			storage.Write(StringTable.Get(757337793), value);
		}
	}

	public ItemKind GetKind()
	{
		return this.kind;
	}

	protected void SetKind(ItemKind value)
	{
		this.kind = value;
		IBosMonConfigurationStorage storage = this.storage;
		if (storage != null)
		{
			storage.Write(StringTable.Get(757337806), (int)value);
		}
	}

	/// <summary>
	/// Only an empty label is swapped for the table text; null is returned unchanged.
	/// </summary>
	public virtual string GetLabel()
	{
		if (this.label == string.Empty)
		{
			return StringTable.Get(757337789);
		}
		return this.label;
	}

	public virtual void SetLabel(string value)
	{
		this.label = value;
		IBosMonConfigurationStorage storage = this.storage;
		if (storage != null)
		{
			storage.Write(StringTable.Get(757349186), value);
		}
	}

	public virtual IBosMonConfigurationStorage GetStorage()
	{
		return this.storage;
	}

	/// <summary>
	/// The current state is written into the new storage at once. Passing null only detaches,
	/// because SaveState skips a null storage.
	/// </summary>
	public virtual void SetStorage(IBosMonConfigurationStorage storage)
	{
		this.storage = storage;
		this.SaveState();
	}

	/// <summary>
	/// Copies through the getters, so a source with an empty label passes on GetLabel's substitute
	/// text. Storage is not copied and nothing is written.
	/// </summary>
	protected virtual void CopyFrom(ConfigItem source)
	{
		this.uid = source.GetUid();
		this.kind = source.GetKind();
		this.label = source.GetLabel();
		this.enabled = source.GetEnabled();
		this.threshold = source.GetThreshold();
	}

	private void AssignNewUid()
	{
		this.uid = Misc.CreateUID();
		IBosMonConfigurationStorage storage = this.storage;
		if (storage != null)
		{
			storage.Write(StringTable.Get(757337793), this.uid);
		}
	}

	/// <summary>
	/// If reading the kind throws, the kind falls back to its default value. A uid of 0 or less,
	/// such as the listed default of 0, is replaced by a fresh one that AssignNewUid writes back.
	/// </summary>
	protected virtual void LoadState()
	{
		IBosMonConfigurationStorage storage = this.storage;
		if (storage != null)
		{
			this.uid = storage.ReadInteger(StringTable.Get(757337793));
			this.label = storage.ReadString(StringTable.Get(757349186));
			this.enabled = storage.ReadBoolean(StringTable.Get(757338327));
			try
			{
				this.kind = (ItemKind)storage.ReadInteger(StringTable.Get(757337806));
			}
			catch (Exception)
			{
				this.kind = default(ItemKind);
			}
			if (this.uid <= 0)
			{
				this.AssignNewUid();
			}
		}
	}

	protected virtual void SaveState()
	{
		IBosMonConfigurationStorage storage = this.storage;
		if (storage != null)
		{
			storage.Write(StringTable.Get(757337793), this.uid);
			storage.Write(StringTable.Get(757338327), this.enabled);
			storage.Write(StringTable.Get(757349186), this.label);
			storage.Write(StringTable.Get(757337806), (int)this.kind);
		}
	}

	/// <summary>
	/// Item key defaults: enabled true, uid 0, which LoadState replaces, and kind -1, which
	/// TryCreateItem rejects.
	/// </summary>
	public virtual TKeyVal<bool>[] BoolVariables
	{
		get
		{
			return new TKeyVal<bool>[]
			{
				new TKeyVal<bool>(StringTable.Get(757338327), true)
			};
		}
	}

	public virtual TKeyVal<int>[] IntVariables
	{
		get
		{
			return new TKeyVal<int>[]
			{
				new TKeyVal<int>(StringTable.Get(757337793), 0),
				new TKeyVal<int>(StringTable.Get(757337806), -1)
			};
		}
	}

	public virtual TKeyVal<long>[] LongVariables
	{
		get
		{
			return null;
		}
	}

	public virtual TKeyVal<string>[] StringVariables
	{
		get
		{
			return new TKeyVal<string>[]
			{
				new TKeyVal<string>(StringTable.Get(757349186), StringTable.Get(757337809))
			};
		}
	}

	/// <summary>
	/// Items declare no nested subsections.
	/// </summary>
	public virtual TKeyVal<bool>[] Sections
	{
		get
		{
			return null;
		}
	}
}
