using BosMon.Data.Serialization;
using HttpPages.Channels;

/// <summary>
/// The alarm page's construction: a channel page at the request path "/" + its name, in the writer factory's format, whose
/// history comes from the alarm event store, reading the client's messages (an alarm id it confirms,
/// its device settings, its own settings) by their class names.
/// </summary>
internal sealed partial class AlarmChannelPage
{
  public AlarmChannelPage(string name, IBosMonSerializationWriterFactory serializerFactory, IAlarmEventSender eventSender)
    : base("/" + name, serializerFactory.Name == Settings.Input_Json ? "application/json" : "text/xml", context => new GenericChannelArguments(context))
  {
    this.serializerFactory = serializerFactory;
    this.eventSender = eventSender;
    deserializationFactory = new BosMonJsonDeserializationFactory()
      .Add(nameof(IdPayload), json => new IdPayload(json))
      .Add(nameof(SettingsPayload), json => new SettingsPayload(json))
      .Add(nameof(AccountSettingsPayload), json => new AccountSettingsPayload(json));
  }
}
