using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Data.Variables;
using BosMon.Utils;
using TelegramNetIO;

/// <summary>
/// The alarm notification that the "Popup" action (<see cref="AlarmActionProvider"/>) hands to the
/// realtime pages and the channel registry: an id, the alarm's content (a telegram or other
/// serializable), its variables and an optional location; read back from JSON as a
/// <see cref="TelegramEvent"/> reads its own.
/// </summary>
internal sealed class StationAlarmNotification : IMobileEvent
{
	private readonly TelegramEvent parsed;
	private readonly int id;
	private readonly IBosMonSerializable content;
	private readonly IVariablesCollection variables;
	private ILocation location;

	public StationAlarmNotification(int id, TagActionSettings settings, IVariablesCollection variables, IBosMonSerializable content)
	{
		this.id = id;
		this.variables = variables;
		this.content = content;
	}

	public StationAlarmNotification(JsonObject json, IVariablesCollection variables)
	{
		parsed = new TelegramEvent(json, variables);
		id = parsed.Id;
		content = parsed.Content;
		location = parsed.Location;
		this.variables = variables;
	}

	public int Id => id;
	public IBosMonSerializable Content => content;
	public ILocation Location => location;
	public IVariablesCollection Variables => variables;
	public string Speech => parsed?.Speech;
	public string Ringtone => parsed?.Ringtone;
	public string Description => parsed?.Description;
	public int Flags => parsed?.Flags ?? 0;
	public string Response => parsed?.Response;

	public void SetLocation(ILocation location) => this.location = location;

	/// <summary>The push message's text: the notification as JSON.</summary>
	public string Message => new BosMonJsonSerializationWriterFactory(false, 0).CreateInstance().Serialize(this, GetSerializedObjectName(null), null);

	/// <summary>The system whose criticality a device's settings decide: the notification's id.</summary>
	public int SystemID => id;

	/// <summary>The push message's sound.</summary>
	public string GetSignature() => Ringtone;

	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInformation)
	{
		bool numeric = additionalInformation?.Numeric == true;
		writer.Begin();
		if (id != 0)
			writer.Write(numeric ? SerializationConstants.AttributeNumericId : "id", id.ToString());
		if (location != null)
			writer.Write(((IBosMonSerializable)location).GetSerializedObjectName(additionalInformation), (IBosMonSerializable)location, additionalInformation);
		writer.Write(content.GetSerializedObjectName(additionalInformation), content, additionalInformation);
		writer.End();
	}

	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInformation)
	{
		return additionalInformation?.Numeric == true ? SerializationConstants.LongObjectNameTelegramMobileEvent : SerializationConstants.ObjectNameTelegramMobileEvent;
	}
}
