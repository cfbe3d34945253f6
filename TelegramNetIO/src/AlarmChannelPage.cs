/*
 * Serves alarm telegrams to logged-in accounts over long-lived HTTP and WebSocket channels, and
 * handles the messages that devices send back. Outgoing data is serialized separately for each
 * client, using that client's NumericTags and Extensions arguments. It is then queued on every
 * open channel whose login owns one of the given alarm activities. When a WebSocket opens, a fixed
 * sequence of start-up payloads is sent. Incoming WebSocket JSON is turned into typed payloads
 * that update the stored response, mark an activity as generated, or store device settings and
 * acknowledge them with a revision. Registered event handlers push response changes to the client,
 * and close the session when the account or the response profile changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static BosMon.BosMonClasses;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.UserManagement;
using BosMon.Utils;
using BosMon.Log;
using HttpPages.Channels;
using HttpServer;
using HttpServer.Exceptions;
using ResponseManager;
using TelegramNetIO;
using TelegramNetIO.Models;
using TelegramNetIO.OutChannel;
using TelegramsEvents;
using Unosquare.Net;
using MessageEventArgs = Unosquare.Net.MessageEventArgs;

internal sealed partial class AlarmChannelPage : HttpWsChannelPage<GenericChannelArguments>
{
  /// <summary>
  /// Creates a fresh writer for each serialization. Its Name also decides which HTML header and
  /// footer are returned, and it must be set for every serialization path.
  /// </summary>
  private readonly IBosMonSerializationWriterFactory serializerFactory;
  /// <summary>
  /// Supplies cached records to GetFromCacheAsync. When it is null, a client that asks for history
  /// gets none.
  /// </summary>
  private readonly IAlarmEventSender eventSender;
  /// <summary>
  /// Turns incoming WebSocket JSON into the payload objects that OnWsMessageReceivedAsync
  /// dispatches on.
  /// </summary>
  private readonly BosMonJsonDeserializationFactory deserializationFactory;
  /// <summary>
  /// Filled lazily by GetAlarmProcessor and stays null until the first lookup.
  /// </summary>
  private IAlarmEventProcessor alarmProcessor;

  /// <summary>
  /// Returns the first activity whose account login equals loginName, ignoring case, so "station1"
  /// matches "STATION1". Returns null when activities is null, when loginName is null or empty, or
  /// when nothing matches.
  /// </summary>
  protected AccountAlarmActivity FindChannelByLogin(string loginName, IEnumerable<AccountAlarmActivity> activities)
  {
    if (activities != null && !string.IsNullOrEmpty(loginName)) {
      AccountAlarmActivity activity, found = null;
      foreach (var item in activities) {
        activity = item;
        // The loop breaks at the first hit, so if two activities share a login, the earlier one in
        // the sequence wins.
        if (activity.GetAccountSettings().LoginName.Equals(loginName, StringComparison.OrdinalIgnoreCase)) {
          var match = activity;
          found = match;
          break;
        } else if (loginName.Length == 0 && activity.GetAccountSettings().LoginName.Equals(Host.BosmonService, StringComparison.OrdinalIgnoreCase)) {
          found = activity;
          break;
        }
      }

      return found;
    }

    return null;
  }

  /// <summary>
  /// The `as` cast yields null when the registered processor is not an IAlarmEventProcessor. In
  /// that case the field stays null, the lookup repeats on the next call, and callers that
  /// dereference the result fail.
  /// </summary>
  protected IAlarmEventProcessor GetAlarmProcessor() { return alarmProcessor ?? (alarmProcessor = Host.GetEventProcessor("TN") as IAlarmEventProcessor); }

  /// <summary>
  /// Gives null for an unknown id, because the out value is then the default.
  /// </summary>
  protected AccountAlarmActivity GetAlarmActivity(int id)
  {
    AccountAlarmActivity activity = null;
    GetAlarmProcessor().TryGetAlarmActivity(id, out activity);
    return activity;
  }

  protected bool TryGetAlarmActivity(int id, out AccountAlarmActivity activity) { return GetAlarmProcessor().TryGetAlarmActivity(id, out activity); }

  /// <summary>
  /// Does nothing when activities is null. Otherwise it serializes data for each matching channel
  /// context, queues it, records it as sent and wakes that context's sender.
  /// </summary>
  public void SendToSubscribers(IEnumerable<AccountAlarmActivity> activities, IBosMonSerializable data)
  {
    if (activities == null)
      return;
    foreach (IHttpChannelContext context in base.ChannelContexts) {
      // Because IBosMonSerializable is an interface, this compares references. Passing the same
      // object again does not queue it twice for a context, but an equal copy is queued.
      if (context.LastSent == data)
        continue;
      if (FindChannelByLogin(context.LoginName, activities) != null) {
        // Serialization happens per context because each client's arguments can change the object
        // name and tags.
        var serialized = Serialize(context, data);
        // When serialization gives null, nothing is queued and LastSent is left alone, so a later
        // call with the same data is tried again.
        if (serialized != null) {
          context.TxQueue.Enqueue(serialized);
          context.LastSent = data;
          context.Wakeup();
        }
      }
    }
  }

  /// <summary>
  /// Requests without an authenticated account are refused before any channel work starts.
  /// </summary>
  protected override void CheckRequest(IBosMonHttpListenerContext listenerContext, CancellationToken cancellationToken)
  {
    if (listenerContext.Account == null)
      throw new ForbiddenException(Messages.AccessDenied);
  }

  /// <summary>
  /// A new writer and a new additional-info object are built on every call. The serialized object
  /// name therefore depends on the client's NumericTags and Extensions flags.
  /// </summary>
  protected override string Serialize(IHttpChannelContext context, IBosMonSerializable data)
  {
    var info = new TelegramSerializationAdditionalInfo(context.Arugments.NumericTags, context.Arugments.Extensions);
    return serializerFactory.CreateInstance().Serialize(data, data.GetSerializedObjectName(info), info);
  }

  protected override WsChannelContext<GenericChannelArguments> CreateWsContext(IBosMonWebSocketListenerContext listenerContext)
  {
    return new ResponseChannelContext(listenerContext, base.CreateArguments);
  }

  /// <summary>
  /// With the JSON serializer, NumericTags selects the aldesign header and its absence selects the
  /// json header. Any other serializer falls back to the base header.
  /// </summary>
  protected override string GetHttpHeader(IBosMonHttpListenerContext listenerContext, IHttpChannelContext context)
  {
    if (serializerFactory != null) {
      if (serializerFactory.Name == Settings.Input_Json) {
        if (context.Arugments.NumericTags)
          return Resources.html5_headerstart_aldesign;
        else
          return Resources.html5_headerstart_json;
      }
    }

    return base.GetHttpHeader(listenerContext, context);
  }

  /// <summary>
  /// Mirrors GetHttpHeader: each header choice has a matching footer, so both methods must change
  /// together.
  /// </summary>
  protected override string GetHttpFooter(IBosMonHttpListenerContext listenerContext, IHttpChannelContext context)
  {
    if (serializerFactory != null) {
      if (serializerFactory.Name == Settings.Input_Json) {
        if (context.Arugments.NumericTags)
          return Resources.html5_headerend_aldesign;
        else
          return Resources.html5_headerend_oldstyle;
      }
    }

    return base.GetHttpFooter(listenerContext, context);
  }

  /// <summary>
  /// After the base data, this sends the following in order, all with one writer: the backlog flag,
  /// the form settings mapped to the account's tags, device settings or their revision, the
  /// response profile, and the stored response.
  /// </summary>
  protected override async Task SendWsDataAsync(IBosMonWebSocketListenerContext listenerContext, WsChannelContext<GenericChannelArguments> channelContext, CancellationToken cancellationToken)
  {
    await base.SendWsDataAsync(listenerContext, channelContext, cancellationToken).ConfigureAwait(false);

    var responseContext = (ResponseChannelContext)channelContext;

    var info = new TelegramSerializationAdditionalInfo(channelContext.Arugments.NumericTags, channelContext.Arugments.Extensions);
    var writer = serializerFactory.CreateInstance();

    {
      // The flag field is never set here, so the backlog state is always sent as false.
      var backlog = new FlagPayload();
      await listenerContext.SendWebSocketAsync(writer.Serialize(backlog, backlog.GetSerializedObjectName(info), info), cancellationToken).ConfigureAwait(false);
    }

    // Forms are found through the account's tags. When no form maps to them, the forms message is
    // skipped.
    var forms = AccessManager.GetInstance().TagsMappings.Get<FormSettings>(channelContext.Account.Tags);
    if (forms != null && forms.Length > 0) {
      var form = new FormsSettings() { Forms = forms };
      await listenerContext.SendWebSocketAsync(writer.Serialize(form, form.GetSerializedObjectName(info), info), cancellationToken).ConfigureAwait(false);
    }

    // Runs only when the client reported a configuration version and the account already has a
    // device-settings container.
    if (channelContext.Arugments.CfgVer != null && channelContext.Account.StorageContainers.TryGetValue(Settings.Container_DeviceSettings, out var container)) {
      IBosMonSerializable obj;
      // With a stored revision of 5 and CfgVer 3, the full DeviceSettings are sent. With CfgVer 5
      // or 7, only the number 5 is sent.
      if (container.Revision > channelContext.Arugments.CfgVer.Value) {
        // Device Settings changed since the user was last logged in, so sending update from server
        obj = new DeviceSettings() { Container = container };
      }
      else {
        // Sending only the current revision
        obj = new SerializableSetting() { Value = container.Revision };
      }

      await listenerContext.SendWebSocketAsync(writer.Serialize(obj, obj.GetSerializedObjectName(info), info), cancellationToken).ConfigureAwait(false);
    }

    var profile = responseContext.GetResponseProfile();
    if (profile != null) {
      var profilePayload = new ResponseProfilePayload(profile);
      await listenerContext.SendWebSocketAsync(writer.Serialize(profilePayload, profilePayload.GetSerializedObjectName(info), info), cancellationToken).ConfigureAwait(false);
    }

    var response = responseContext.GetResponse();
    if (response != null) {
      await listenerContext.SendWebSocketAsync(writer.Serialize(response, response.GetSerializedObjectName(info), info), cancellationToken).ConfigureAwait(false);
    }
  }

  /// <summary>
  /// The aldesign WebSocket header is placed before the base header only for the JSON serializer.
  /// Otherwise only the base header is returned.
  /// </summary>
  protected override string GetWsHeader(IBosMonHttpListenerContext listenerContext, IWsChannelContext context)
  {
    var header = string.Empty;
    if (serializerFactory != null) {
      if (serializerFactory.Name == Settings.Input_Json) {
        header += Resources.wshtml5_aldesign_header;
      }
    }

    header += base.GetWsHeader(listenerContext, context);
    return header;
  }

  /// <summary>
  /// Captures the request state in a CacheCallbackContext whose methods become the record
  /// callbacks. Since wins over Num. For example, Since=-1 and Num=10 fetches the last 10 records,
  /// while Since=-1 and Num=0 sends nothing.
  /// </summary>
  protected override async Task GetFromCacheAsync(IBosMonHttpListenerContext httpContext, IHttpChannelContext channelContext, GetFromCacheCallback callback, CancellationToken cancellationToken)
  {
    var cacheContext = new CacheCallbackContext {
      page = this, channelContext = channelContext, callback = callback, cancellationToken = cancellationToken, httpContext = httpContext
    };

    if (eventSender != null) {
      if (cacheContext.channelContext.Arugments.Since >= 0) {
        await this.eventSender.SendRecords(cacheContext.channelContext.LoginName, cacheContext.channelContext.Arugments.Since, default(ChannelSession), cacheContext.SendSinceAsync, cacheContext.cancellationToken).ConfigureAwait(false);
      }
      else if (cacheContext.channelContext.Arugments.Num > 0) {
        await this.eventSender.SendRecords(cacheContext.channelContext.LoginName, cacheContext.channelContext.Arugments.Num, default(ChannelSession), cacheContext.SendLastAsync, cacheContext.cancellationToken).ConfigureAwait(false);
      }
    }
  }

  /// <summary>
  /// Logs the account and the remote IP each time the WebSocket channel reports a sent message.
  /// </summary>
  protected override void OnWsMessageSent(IBosMonHttpListenerContext listenerContext, IWsChannelContext context)
  {
    base.OnWsMessageSent(listenerContext, context);
    Host.AddMessage(MessageType.Info, Messages.Info_AlarmDeviceCommunicationInitiated + context.Account + Messages.Info_AlarmDeviceCommunication3 + IPAddressEx.ToString(listenerContext.Request.RemoteEndPoint.Address) + Messages.Info_AlarmDeviceCommunication4);
  }

  /// <summary>
  /// The same log entry as for WebSocket, written for HTTP channel sends.
  /// </summary>
  protected override void OnHttpMessageSent(IBosMonHttpListenerContext listenerContext, IHttpChannelContext context)
  {
    base.OnHttpMessageSent(listenerContext, context);
    Host.AddMessage(MessageType.Info, Messages.Info_AlarmDeviceCommunicationInitiated + context.Account + Messages.Info_AlarmDeviceCommunication3 + IPAddressEx.ToString(listenerContext.Request.RemoteEndPoint.Address) + Messages.Info_AlarmDeviceCommunication4);
  }

  /// <summary>
  /// Messages that fail to parse, or that the factory does not recognize, are ignored without a
  /// reply.
  /// </summary>
  protected override async Task OnWsMessageReceivedAsync(IBosMonWebSocketListenerContext listenerContext, IWsChannelContext context, MessageEventArgs message, CancellationToken cancellationToken)
  {
    await base.OnWsMessageReceivedAsync(listenerContext, context, message, cancellationToken);
    var json = SimpleJson.DeserializeObject<JsonObject>(message.Data);

    if (json != null) {
      if (deserializationFactory.TryDeserialize(json, out var result)) {
        // A response is stored on this connection's context, replacing what GetResponse returns
        // from then on.
        if (result is IResponse response) {
          ((ResponseChannelContext)context).UpdateResponse(response);
        } else if (result is IdPayload idPayload) {
          // The client's id is added to a value derived from the account login to form the
          // activity id. An unknown id is silently ignored.
          if (TryGetAlarmActivity(idPayload.id + Misc.CreateUID(listenerContext.Account.LoginName), out AccountAlarmActivity activity)) {
            activity.SetState(STATES.GENERATED);
          }
        } else if (result is SettingsPayload deviceSettings) {
          // Save device settings. 
          BosMonLog.WriteLine(LogSeverity.Info, Messages.Commands_DeviceSettings_Store0, Commands.Commands_DeviceSettings, $"Inkommande data för '{context.Account.UserName}' hanterades.");

          // Settings go through Import into the container, which is created if missing. The client
          // then gets the container's new revision as an acknowledgement.
          var writer = serializerFactory.CreateInstance();

          // This stores the device settings (serialized as a dictionary) value.
          var container = context.Account.StorageContainers.GetOrCreate(Settings.Container_DeviceSettings);
          container.Import(deviceSettings.settings);
          var updateResult = new UpdateDeviceSettingsResult() { Version = container.Revision };
          // Send acknowledge to user with latest revision indicator. 
          await listenerContext.SendWebSocketAsync(writer.Serialize(updateResult), cancellationToken).ConfigureAwait(false); ;
        } else if (result is AccountSettingsPayload accountSettings) {
          // Uses the same container as SettingsPayload but stores with Set instead of Import, and
          // sends the same revision acknowledgement.
          BosMonLog.WriteLine(LogSeverity.Info, Messages.Commands_DeviceSettings_Store0, Commands.Commands_DeviceSettings, $"Enhet '{context.Account.UserName}': Eget konfigurationsdata hanterades.");
          var writer = serializerFactory.CreateInstance();
          var container = context.Account.StorageContainers.GetOrCreate(Settings.Container_DeviceSettings);
          container.Set(accountSettings.settings);
          var updateResult = new UpdateDeviceSettingsResult()
          {
            Version = container.Revision,
          };

          await listenerContext.SendWebSocketAsync(writer.Serialize(updateResult), cancellationToken).ConfigureAwait(false);
        }
      }
    }
  }

  /// <summary>
  /// loginName stays null when the login tag is absent from the JSON.
  /// </summary>
  private sealed class JsonValueHolder
  {
    public string loginName;

    public JsonValueHolder(JsonObject json)
    {
      if (json.TryGetValue(Constants.Telegram_LoginName, out object value)) {
        loginName = value.ToString();
      }
    }
  }

  /// <summary>
  /// Serializes as an object named by Input_BacklogState that holds the single Tag_Backlog boolean.
  /// </summary>
  private sealed class FlagPayload : IBosMonSerializable
  {
    public bool flag;

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
      writer.Begin();
      writer.Write(Constants.Tag_Backlog, flag);
      writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) { return Constants.Input_BacklogState; }
  }

  /// <summary>
  /// Holds the page, channel, callback, token and HTTP request so that SendRecords can call back
  /// into this request. Both send methods share the same body.
  /// </summary>
  private sealed class CacheCallbackContext
  {
    public AlarmChannelPage page;
    public IHttpChannelContext channelContext;
    public GetFromCacheCallback callback;
    public CancellationToken cancellationToken;
    public IBosMonHttpListenerContext httpContext;

    /// <summary>
    /// Returns true and logs the account and remote IP only when serialization gave text and the
    /// callback accepted it. The token captured at construction is passed to the callback, not the
    /// token argument.
    /// </summary>
    internal async Task<bool> SendSinceAsync(IBosMonSerializable data, CancellationToken token)
    {
      var context = this;
      string serialized;
      if ((serialized = context.page.Serialize(context.channelContext, data)) != null && await context.callback(serialized, context.cancellationToken).ConfigureAwait(false)) {
        Host.AddMessage(MessageType.Info, Messages.Info_AlarmDeviceCommunicationInitiated + context.channelContext.Account + Messages.Info_AlarmDeviceCommunication3 + IPAddressEx.ToString(context.httpContext.Request.RemoteEndPoint.Address) + Messages.Info_AlarmDeviceCommunication4);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Used for the last-Num path. It behaves exactly like SendSinceAsync.
    /// </summary>
    internal async Task<bool> SendLastAsync(IBosMonSerializable data, CancellationToken token)
    {
      var context = this;
      string serialized;
      if ((serialized = context.page.Serialize(context.channelContext, data)) != null && await context.callback(serialized, context.cancellationToken).ConfigureAwait(false)) {
        Host.AddMessage(MessageType.Info, Messages.Info_AlarmDeviceCommunicationInitiated + context.channelContext.Account + Messages.Info_AlarmDeviceCommunication3 + IPAddressEx.ToString(context.httpContext.Request.RemoteEndPoint.Address) + Messages.Info_AlarmDeviceCommunication4);
        return true;
      }

      return false;
    }
  }

  /// <summary>
  /// Every handler added here has a matching removal in UnregisterListeners. Dropping one from
  /// either side would leave the page's handlers attached to the context.
  /// </summary>
  protected override void RegisterListeners(WsChannelContext<GenericChannelArguments> channelContext)
  {
    base.RegisterListeners(channelContext);
    var context = (ResponseChannelContext)channelContext;
    context.SubscribeModifiedEvents();
    context.AddResponseModifiedHandler(OnResponseModified);
    context.AddAccountModifiedHandler(OnAccountModified);
    context.AddResponseProfileModifiedHandler(OnResponseProfileModified);
  }

  /// <summary>
  /// As an async void handler, any send failure is caught here so it cannot escape to whatever
  /// raised the event. A null additional info means client-specific naming is not applied.
  /// </summary>
  private async void OnResponseModified(object sender, IResponse response)
  {
    var context = (ResponseChannelContext)sender;
    var writer = serializerFactory.CreateInstance();
    try {
      await context.ListenerContext.SendWebSocketAsync(writer.Serialize(response, response.GetSerializedObjectName(null), null), CancellationToken.None).ConfigureAwait(false);
    }
    catch (Exception) {
      // The socket may already be closing or closed; this update is dropped.
    }
  }

  protected override void UnregisterListeners(WsChannelContext<GenericChannelArguments> channelContext)
  {
    base.UnregisterListeners(channelContext);
    var context = (ResponseChannelContext)channelContext;
    context.UnsubscribeModifiedEvents();
    context.RemoveResponseModifiedHandler(OnResponseModified);
    context.RemoveAccountModifiedHandler(OnAccountModified);
    context.RemoveResponseProfileModifiedHandler(OnResponseProfileModified);
  }

  /// <summary>
  /// The DoClose check keeps a repeated event from logging and closing the session again.
  /// </summary>
  private void OnResponseProfileModified(object sender, IResponseProfile profile)
  {
    var context = (ResponseChannelContext)sender;
    if (!context.DoClose) {
      Host.AddMessage(MessageType.Info, $"Enhet '{context.Account}': Kommandot 'Stäng av alla'.");
      context.Close();
    }
  }

  /// <summary>
  /// Any change to the account's settings ends the session. The check prevents closing it twice.
  /// </summary>
  private void OnAccountModified(object sender, IAccountSettings settings)
  {
    var context = (ResponseChannelContext)sender;
    if (!context.DoClose) {
      Host.AddMessage(MessageType.Info, $"Enhet '{context.Account}': Sessionen har modifierats.");
      context.Close();
    }
  }

  /// <summary>
  /// Keeps the received JSON object itself as the settings dictionary.
  /// </summary>
  private sealed class AccountSettingsPayload
  {
    public readonly IDictionary<string, object> settings;

    public AccountSettingsPayload(JsonObject json)
    {
      settings = json;
    }
  }

  /// <summary>
  /// Writes the statuses array under Tag_ResponseStatuses. If the profile is null, an empty object
  /// is written.
  /// </summary>
  private sealed class ResponseProfilePayload : IBosMonSerializable
  {
    public readonly IResponseProfile responseProfile;

    public ResponseProfilePayload(IResponseProfile profile)
    {
      responseProfile = profile;
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
      writer.Begin();
      if (responseProfile != null) {
        writer.WriteAsArray(Constants.Tag_ResponseStatuses, responseProfile.ResponseStatuses, info);
      }
      writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) { return Constants.Input_ResponseProfile; }
  }

  /// <summary>
  /// A Tag_Id value that is not numeric makes int.Parse throw while the payload is being built.
  /// </summary>
  private sealed class IdPayload
  {
    public readonly int id;

    public IdPayload(JsonObject json)
    {
      id = int.Parse(json[Constants.Tag_Id].ToString());
    }
  }

  /// <summary>
  /// Has the same shape as AccountSettingsPayload. Only the handling in OnWsMessageReceivedAsync
  /// differs: Import here versus Set there.
  /// </summary>
  private sealed class SettingsPayload
  {
    public readonly IDictionary<string, object> settings;

    public SettingsPayload(JsonObject json)
    {
      settings = json;
    }
  }
}
