/*
 * A response status entry with a number, type, description and colour, kept in configuration
 * storage. Each setter updates its field, writes the value through WriteIfNotNull and raises
 * ObservableItemModifiedEvent. ReadConfiguration and WriteConfiguration move all four values to
 * and from storage under string-table keys. GetSerializedData emits the same values for
 * serialization, with the type lower-cased and the colour built from its RGB channels.
 */
using System.Drawing;
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Utils;
using ResponseManager;

internal sealed class ResponseStatusEntry : BosMonConfiguration, IResponseStatus, IBosMonSerializable, IObservableItem<IResponseStatus>
{
	private int statusValue;
	private string description;
	private RESPONSE_STATUS_TYPE statusType;
	private Color statusColor;
	public ResponseStatusEntry(int value, RESPONSE_STATUS_TYPE type, string text, Color color)
	{
		// Each setter raises a modified event, so constructing an entry can fire up to four
		// events. A null text throws only after value, type and colour are already set.
		SetValue(value);
		SetStatusType(type);
		SetStatusColor(color);
		SetDescription(text ?? throw new BosMonArgumentNullException());
	}
	/// <summary>
	/// A status slot not configured yet: type None, no description.
	/// </summary>
	public ResponseStatusEntry(int value) : this(value, RESPONSE_STATUS_TYPE.None, string.Empty, Color.Transparent)
	{
	}
	/// <summary>
	/// Fields stay at their defaults until ReadConfiguration loads them from the given storage.
	/// </summary>
	public ResponseStatusEntry(IBosMonConfigurationStorage storage) : base(storage)
	{
	}
	public event ItemModifiedEventHandler<IResponseStatus> ObservableItemModifiedEvent;
	public int Value
	{
		get
		{
			return statusValue;
		}
	}
	private void SetValue(int value)
	{
		statusValue = value;
		// The value is written under the same key that ReadConfiguration, WriteConfiguration and
		// IntVariables use.
		WriteIfNotNull(StringTable.GetString(1770924408), value);
		OnModified();
	}
	public string Description
	{
		get
		{
			return description;
		}
	}
	public void SetDescription(string text)
	{
		description = text;
		WriteIfNotNull(StringTable.GetString(1770925958), text);
		OnModified();
	}
	public RESPONSE_STATUS_TYPE StatusType
	{
		get
		{
			return statusType;
		}
	}
	public void SetStatusType(RESPONSE_STATUS_TYPE type)
	{
		statusType = type;
		WriteIfNotNull(StringTable.GetString(1770925972), type.ToString());
		OnModified();
	}
	public Color StatusColor
	{
		get
		{
			return statusColor;
		}
	}
	public void SetStatusColor(Color color)
	{
		statusColor = color;
		WriteIfNotNull(StringTable.GetString(1770925977), ColorTranslator.ToHtml(color));
		OnModified();
	}
	protected void OnModified()
	{
		// The handler is copied to a local first, so the null check and the call use the same
		// delegate even if subscribers change in between.
		ItemModifiedEventHandler<IResponseStatus> handler = ObservableItemModifiedEvent;
		if (handler == null)
		{
			return;
		}
		handler(this, new ItemModifiedEventArgs<IResponseStatus>((IResponseStatus)this));
	}
	/// <summary>
	/// The base reads first, then the four fields are loaded directly without the setters, and a
	/// single modified event is raised at the end.
	/// </summary>
	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		statusValue = ReadInteger(StringTable.GetString(1770924408));
		description = ReadString(StringTable.GetString(1770925958));
		// Colour is stored as an HTML colour string and parsed back with ColorTranslator, the
		// reverse of WriteConfiguration.
		statusColor = ColorTranslator.FromHtml(ReadString(StringTable.GetString(1770925977)));
		// A stored type string that does not parse falls back to None instead of failing the load.
		if (EnumEx.TryParse(ReadString(StringTable.GetString(1770925972)), out RESPONSE_STATUS_TYPE type))
		{
			statusType = type;
		}
		else
		{
			statusType = RESPONSE_STATUS_TYPE.None;
		}
		OnModified();
	}
	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		Write(StringTable.GetString(1770924408), statusValue);
		Write(StringTable.GetString(1770925958), description);
		Write(StringTable.GetString(1770925972), statusType.ToString());
		Write(StringTable.GetString(1770925977), ColorTranslator.ToHtml(statusColor));
	}
	public override string ToString()
	{
		return Description;
	}
	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
	{
		writer.Begin();
		writer.Write(StringTable.GetString(1770924408), statusValue);
		// Here the type is lower-cased, unlike in the configuration, which keeps the enum's own
		// spelling.
		writer.Write(StringTable.GetString(1770925972), statusType.ToString().ToLower());
		writer.Write(StringTable.GetString(1770925958), description);
		// The colour is written as a prefix followed by the red, green and blue channels. Each
		// channel uses the same format string, and the alpha channel is dropped.
		writer.Write(StringTable.GetString(1770925977), StringTable.GetString(1770925997) + statusColor.R.ToString(StringTable.GetString(1770926005)) + statusColor.G.ToString(StringTable.GetString(1770926005)) +
		                       statusColor.B.ToString(StringTable.GetString(1770926005)));
		writer.End();
	}
	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
	{
		return StringTable.GetString(1770924303);
	}
	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			// Declares the string settings with empty defaults, added to those of the base.
			return Merge(base.StringVariables, new TKeyVal<string>[3]
			{
				new TKeyVal<string>(StringTable.GetString(1770925972), string.Empty), new TKeyVal<string>(StringTable.GetString(1770925958), string.Empty),
				new TKeyVal<string>(StringTable.GetString(1770925977), string.Empty)
			});
		}
	}
	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			// The status number defaults to -1 when it is not present in storage.
			return Merge(base.IntVariables, new TKeyVal<int>[]
			{
				new TKeyVal<int>(StringTable.GetString(1770924408), -1)
			});
		}
	}
}
