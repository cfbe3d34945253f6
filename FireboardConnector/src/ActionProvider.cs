using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Utils;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Net.Http;
using System.Resources;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[DebuggerNonUserCode]
internal sealed class Resources2
{
    internal static ResourceManager GetResourceManager()
    {
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager("FireboardConnector.Resources.FireboardConnector", typeof(Resources2).Assembly);
        }
        return resourceManager;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }

    internal static Bitmap GetBitmap()
    {
        // The image resource is not in the source: a blank placeholder stands in for it.
        try
        {
            return (Bitmap)GetResourceManager().GetObject("fireboard", resourceCulture);
        }
        catch (MissingManifestResourceException)
        {
            return new Bitmap(16, 16);
        }
    }

    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;
}

internal sealed class ActionProvider : IActionProvider, IDisposable
{
    public ActionProvider(PluginHost pluginHost)
    {
        host = pluginHost ?? throw new BosMonArgumentNullException();
    }

    public string Name
    {
        get
        {
            return "FireBoard";
        }
    }

    public string Description
    {
        get
        {
            return "FireBoard action provider";
        }
    }

    public string Category
    {
        get
        {
            return "IoT";
        }
    }

    public System.Drawing.Image Image
    {
        get
        {
            return Resources2.GetBitmap();
        }
    }

    public static int ComputeActionId()
    {
        return "FireBoard".GetHashCode();
    }

    int TelegramsEvents.Actions.IActionProvider.ActionId
    {
        get
        {
            return ComputeActionId();
        }
    }

    public IActionSettings CreateAction(IAlarmSettings alarmSettings)
    {
        return new AlarmActionSettings(this);
    }

    public IActionSettings CreateAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
    {
        return new AlarmActionSettings(this, storage);
    }

    public DialogResult ShowActionDialog(AlarmActionSettings settings)
    {
        return new ActionEditForm(host, settings).ShowDialog();
    }

    public DialogResult EditAction(IActionSettings settings)
    {
        return ShowActionDialog((AlarmActionSettings)settings);
    }

    public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
    {
    }

    // the alarm plug-in's contract: reading is CreateAction with a storage; execution posts the alarm's telegram
    public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) => CreateAction(alarmSettings, storage);

    public void ExecuteAction(IActionSettings settings, AlarmEvent alarmEvent, string description, AlarmEventArgs args) =>
        _ = ExecuteAsync(alarmEvent.Id, description, (AlarmActionSettings)settings, args.GetAdditionalData<IVariablesCollection>(), args.GetAdditionalData<ITelegram>(), CancellationToken.None);

    public async Task ExecuteAsync(int sourceId, string messageText, AlarmActionSettings action, IVariablesCollection variables, ITelegram telegram, CancellationToken cancellationToken)
    {
        bool flag = !host.HasUserLicense;
        if (!flag)
        {
            bool enabled = action.Enabled;
            if (enabled)
            {
                var post = new ProtocolPost(sourceId, messageText, action, variables, telegram);
                await post.SendAsync(cancellationToken);
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
    }

    private readonly PluginHost host;

    private bool disposed;
}

internal sealed class MessageEnvelope : IBosMonSerializable
{
    public MessageRecord GetMessage()
    {
        return message;
    }

    public void SetMessage(MessageRecord value)
    {
        message = value;
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
        if (writer is BosMonXmlSerializationWriter)
        {
            ((BosMonXmlSerializationWriter)writer).Begin(new BosMonXmlProperty[]
            {
                new BosMonXmlProperty("json", "yes")
            });
        }
        else
        {
            writer.Begin();
        }
        writer.Write("chassis", GetMessage(), info);
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
    {
        return "chassisinfo";
    }

    private MessageRecord message;
}

internal sealed class AppSettings : BosMonConfiguration
{
    public AppSettings(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    public string GetBaseUrl()
    {
        return baseUrl;
    }

    public void SetBaseUrl(string value)
    {
        baseUrl = value;
        WriteIfNotNull("FireBoardApiKey", value);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        baseUrl = ReadString("FireBoardApiKey");
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Write("FireBoardApiKey", baseUrl);
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            return Merge(base.StringVariables, new TKeyVal<string>[]
            {
                new TKeyVal<string>("FireBoardApiKey", "API Key of your FireBoard account")
            });
        }
    }

    private string baseUrl;
}

internal sealed class ProtocolPost : IBosMonSerializable
{
    public ProtocolPost(int sourceId, string messageText, AlarmActionSettings actionSettings, IVariablesCollection variables, ITelegram telegram)
    {
        action = actionSettings;
        payload = telegram is FmsTelegram fmsTelegram ? BuildPayload(sourceId, variables, fmsTelegram) : string.Empty;
    }

    private string BuildPayload(int sourceId, IVariablesCollection variables, FmsTelegram telegram)
    {
        StringBuilder stringBuilder = new StringBuilder();
        IBosMonSerializationWriter writer = new BosMonXmlSerializationWriterFactory(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.OMIT).CreateInstance();
        MessageEnvelope envelope = new MessageEnvelope();
        MessageRecord record = new MessageRecord();
        record.SetStatus(telegram.Status.ToString());
        record.SetAddress(((Telegram)telegram).Address.ToString());
        TimestampRecord timestamp = new TimestampRecord();
        timestamp.SetTimestamp(Misc.ConvertToUnixTimestamp(((Telegram)telegram).Timestamp, false));
        record.SetTimestamp(timestamp);
        envelope.SetMessage(record);
        stringBuilder.Append(StringResources.Lookup(-1378349409));
        ((IBosMonSerializer)writer).Serialize(envelope, stringBuilder);
        return stringBuilder.ToString();
    }

    public async Task SendAsync(CancellationToken cancellationToken)
    {
        if (!string.IsNullOrEmpty(payload))
        {
            try
            {
                AppSettings settings = PluginHost.GetCurrent().GetConfiguration();
                string target = Uri.EscapeDataString(action.GetTargetValue());
                string requestUri = settings.GetBaseUrl() + "?" + target + "&device_uid=";
                Host.ProtocolMessage("URL: ");
                using (HttpClient client = new HttpClient())
                {
                    using (StringContent content = new StringContent(payload, Encoding.UTF8, "application/json"))
                    {
                        HttpResponseMessage httpResponseMessage = await client.PostAsync(requestUri, content, cancellationToken);
                        if (httpResponseMessage.IsSuccessStatusCode)
                        {
                            Host.ProtocolMessage("Successful");
                        }
                        else
                        {
                            Host.ProtocolMessage("Error: " + httpResponseMessage.ReasonPhrase + "!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Host.ProtocolMessage("Error: " + ex.Message + "!");
            }
        }
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
    {
        return "fireboardprop";
    }

    private AlarmActionSettings action;
    private string payload;
}

internal sealed class MessageRecord : IBosMonSerializable
{
    public string GetStatus()
    {
        return status;
    }

    public void SetStatus(string value)
    {
        status = value;
    }

    public string GetKind()
    {
        return kind;
    }

    public void SetKind(string value)
    {
        kind = value;
    }

    public string GetSource()
    {
        return source;
    }

    public void SetSource(string value)
    {
        source = value;
    }

    public string GetAddress()
    {
        return address;
    }

    public void SetAddress(string value)
    {
        address = value;
    }

    public string GetDestination()
    {
        return destination;
    }

    public void SetDestination(string value)
    {
        destination = value;
    }

    public TimestampRecord GetTimestamp()
    {
        return timestamp;
    }

    public void SetTimestamp(TimestampRecord value)
    {
        timestamp = value;
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
        writer.Begin();
        writer.Write("vehiclenumber", GetStatus());
        writer.Write("drivernumber", GetKind());
        writer.Write("drivername", GetSource());
        writer.Write("latitude", GetAddress());
        writer.Write("longitude", GetDestination());
        writer.Write("timestamp", GetTimestamp(), info);
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
    {
        return "whispprop";
    }

    private string status;
    private string kind;
    private string source;
    private string address;
    private string destination;
    private TimestampRecord timestamp;
}
