using System;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramFilter.Filter;

/// <summary>
/// An outbound telegram queue (a section of the profile, edited in <see cref="SourceFilterForm"/>):
/// its name, the ids of the sources whose telegrams it takes and their filter list.
/// </summary>
internal sealed class NotificationTemplate : IBosMonConfigurationTemplate
{
	private const string UidKey = "QueueUid", LabelKey = "QueueName", IdsKey = "QueueSources", FilterKey = "QueueFilter";

	private IBosMonConfigurationStorage storage;
	private int uid;
	private string label = string.Empty;
	private int[] idList = new int[0];
	private FilterList filterList = new FilterList();

	public NotificationTemplate() : this(Misc.CreateUID())
	{
	}

	public NotificationTemplate(int uid)
	{
		this.uid = uid;
	}

	public NotificationTemplate(IBosMonConfigurationStorage storage)
	{
		this.storage = storage ?? throw new BosMon.Exceptions.BosMonArgumentNullException();
		storage.ApplyTemplate(this);
		uid = storage.ReadInteger(UidKey);
		if (uid <= 0)
			uid = Misc.CreateUID();
		label = storage.ReadString(LabelKey);
		idList = Array.ConvertAll(storage.ReadString(IdsKey).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
		filterList = new FilterList(storage.GetSection(FilterKey));
	}

	public int GetUid() => uid;

	public string GetLabel() => label;

	public void SetLabel(string value)
	{
		label = value;
		BosMonConfigurationTools.WriteIfNotNull(storage, LabelKey, value);
	}

	public int[] GetIdList() => idList;

	public void SetIdList(int[] value)
	{
		idList = value ?? new int[0];
		BosMonConfigurationTools.WriteIfNotNull(storage, IdsKey, string.Join(",", idList));
	}

	public FilterList GetFilterList() => filterList;

	public IBosMonConfigurationStorage GetStorage() => storage;

	/// <summary>Binds the queue to a (new) section and writes it there.</summary>
	public void SetStorage(IBosMonConfigurationStorage value)
	{
		storage = value;
		if (value == null)
		{
			filterList.Storage = null;
			return;
		}
		value.ApplyTemplate(this);
		value.Write(UidKey, uid);
		value.Write(LabelKey, label);
		value.Write(IdsKey, string.Join(",", idList));
		filterList.Storage = value.GetSection(FilterKey);
	}

	public TKeyVal<bool>[] BoolVariables => null;
	public TKeyVal<int>[] IntVariables => new[] { new TKeyVal<int>(UidKey, 0) };
	public TKeyVal<long>[] LongVariables => null;
	public TKeyVal<string>[] StringVariables => new[] { new TKeyVal<string>(LabelKey, string.Empty), new TKeyVal<string>(IdsKey, string.Empty) };
	public TKeyVal<bool>[] Sections => new[] { new TKeyVal<bool>(FilterKey, true) };
}
