using static BosMon.BosMonClasses;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Data.Serialization;
using BosMon.Utils;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Fireboard connector.
/// </summary>
internal sealed class StatusReporter : IBosMonSerializable
{
    /// <summary>
    /// The telegram type that marks an emergency.
    /// </summary>
    private const int EventTelegramType = 9999;

    /// <summary>
    /// The settings configured for Fireboard.
    /// </summary>
    private AlarmActionSettings2 fireboard;
    /// <summary>
    /// The payload to be sent to Fireboard.
    /// </summary>
    private string payload;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="reason">The reason.</param>
    /// <param name="alarmdetails">The alarmdetails.</param>
    /// <param name="serialisableSource">The source.</param>
    /// <param name="context">The context.</param>
    /// <param name="telegram">The telegram.</param>
    public StatusReporter(int reason, string alarmdetails, AlarmActionSettings2 serialisableSource, IVariablesCollection context, ITelegram telegram)
    {
        // The settings are kept by reference, so the values read when the payload is built are
        // whatever this object holds at construction time.
        this.fireboard = serialisableSource;
        // The payload is built once, here. Later settings changes do not reach an already created
        // reporter.
        this.payload = this.BuildPayload(reason, context, telegram);
    }

    /// <summary>
    /// Builds the payload.
    /// </summary>
    /// <param name="reason">The reason.</param>
    /// <param name="context">The context.</param>
    /// <param name="telegram">The telegram.</param>
    /// <returns>Payload</returns>
    private string BuildPayload(int reason, IVariablesCollection context, ITelegram telegram)
    {
        // The telegram timestamp doubles as the call ID, so two telegrams with the same timestamp
        // produce the same title.
        long callID = telegram.Timestamp;
        StringBuilder payloadBuilder = new StringBuilder();
        IBosMonSerializationWriter writer = new BosMonXmlSerializationWriterFactory(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.OMIT).CreateInstance();

        var p = new ActionSettingsData();
        p.SetTitle(callID.ToString());
        p.SetCategory("nl");
        // Only telegrams of the event type are marked enabled. Every other type is still
        // serialized and sent, just with the flag off.
        p.SetEnabled(telegram.Type == EventTelegramType);

        var details = new ConnectorDataRecord();
        // Each configured field may contain variables, which are resolved against this alarm's
        // context before serialization.
        details.SetText2(context.ReplaceVariables(this.fireboard.GetAgencyId()));
        details.SetText3(context.ReplaceVariables(this.fireboard.GetCallNumber()));
        details.SetText10(context.ReplaceVariables(this.fireboard.GetCallerCode()));
        details.SetText4(context.ReplaceVariables(this.fireboard.GetEntityKey()));

        var coordinates = new StoredSettings();
        // Telegrams without a location extension yield null for both coordinates, and the
        // empty-element option in the writer then drops those elements.
        ILocation location = (ILocation)telegram.Extensions[TelegramExtension.LOCATION];
        // Invariant culture keeps the decimal separator a dot, so 52.37 never becomes "52,37" on a
        // Dutch system.
        coordinates.SetLabel(location != null ? location.Coordinates.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
        location = (ILocation)telegram.Extensions[TelegramExtension.LOCATION];
        coordinates.SetAddress(location != null ? location.Coordinates.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
        details.SetDetails(coordinates);

        var counter = new CounterData();
        // The count carries the timestamp converted to Unix time, while the title carries the raw
        // timestamp value.
        counter.SetCount(Misc.ConvertToUnixTimestamp(telegram.Timestamp, false));
        details.SetRecord(counter);
        p.SetSettings(details);

        // This prefix is written before the serializer output, so the payload always starts with
        // it.
        payloadBuilder.Append(@"{""CAD"":");

        writer.Serialize(p, payloadBuilder);
        payloadBuilder.Append("}");
        return payloadBuilder.ToString();
    }

    /// <summary>
    /// Sends the payload to Fireboard.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Nothing</returns>
    public async Task SendAsync(CancellationToken cancellationToken)
    {
        // An empty payload is skipped without any protocol message.
        if (String.IsNullOrEmpty(this.payload))
        {
            return;
        }
        try
        {
            var settings = PluginHost.GetCurrent().GetConfiguration();
            // The key is escaped so characters such as '&' or '=' cannot split the query string.
            var escapedKey = Uri.EscapeDataString(this.fireboard.GetApiKey());
            // The base URL is used as is, so it must end with a separator for "queue" to be
            // appended correctly.
            var url = $"{settings.GetBaseUrl()}queue?apikey={escapedKey}";

            Host.ProtocolMessage("Sending message to Fireboard");

            // A new client is created and disposed on every send.
            using (var client = new HttpClient())
            using (var content = new StringContent(this.payload, Encoding.UTF8, "application/json"))
            {
                // Cancellation ends up in the catch below and is logged like any other failure.
                var response = await client.PostAsync(url, content, cancellationToken);

                if (response.IsSuccessStatusCode)
                {
                    Host.ProtocolMessage("Message sent successfully to Fireboard");
                }
                else
                {
                    Host.ProtocolMessage($"Failed message send to Fireboard ({response.ReasonPhrase})");
                }
            }
        }
        catch (Exception ex)
        {
            Host.ProtocolMessage($"Failed message send to Fireboard ({ex.Message})");
        }
    }

    /// <summary>
    /// Gets the serialized data.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="additionalInformation">The aditional information.</param>
    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInformation) { }

    /// <summary>
    /// Gets the serialized object name.
    /// </summary>
    /// <param name="additionalInformation">The additional information.</param>
    /// <returns>The object name.</returns>
    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInformation)
    {
        // The name must stay stable, because it identifies this object in serialized settings.
        return "Fireboard";
    }
}
