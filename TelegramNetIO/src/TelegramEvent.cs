/*
 * Holds a mobile event: id, ringtone, speech, description, flags, response, optional location,
 * variables and serializable content. One constructor takes these from a telegram directly; the
 * other reads them from a JSON object and rejects input without a usable telegram.
 * GetSerializedData writes the set fields through a writer using named or numeric keys.
 */
using System.Collections.Generic;
using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Utils;
using TelegramNetIO;

internal sealed class TelegramEvent : IMobileEvent, IBosMonSerializable
{
    private readonly int id;
    private string ringtone;
    private string speech;
    private string description;
    private readonly IBosMonSerializable content;
    private int flags;
    private string response;

    private ILocation location;
    private readonly IVariablesCollection variables;

    /// <summary>
    /// Id, ringtone, variables and content are stored here; the other text fields stay null.
    /// </summary>
    public TelegramEvent(int id, string ringtone, IVariablesCollection variables, ITelegram content)
    {
        this.id = id;
        this.ringtone = ringtone;
        this.variables = variables;
        this.content = content;
    }

    /// <summary>
    /// Keys are matched exactly and unknown keys are ignored; id and flags go through int.Parse, so
    /// a non-numeric value throws a FormatException.
    /// </summary>
    public TelegramEvent(JsonObject json, IVariablesCollection variables)
    {
        this.variables = variables;

        foreach (KeyValuePair<string, object> pair in json)
        {
            switch (pair.Key)
            {
                case "id":
                    id = int.Parse(pair.Value.ToString());
                    break;

                case "speech":
                    speech = pair.Value.ToString();
                    break;

                case "ringtone":
                    ringtone = pair.Value.ToString();
                    break;

                case "description":
                    description = pair.Value.ToString();
                    break;

                case "flags":
                    flags = int.Parse(pair.Value.ToString());
                    break;

                case "response":
                    response = pair.Value.ToString();
                    break;

                case "telegram":
                    // Passes the whole JSON object rather than this entry's value; a failed parse
                    // leaves content null.
                    if (JsonTelegramFactory.TryFromJson(json, 0, out ITelegram tlg, null, null, false))
                        content = tlg;
                    break;
            }
        }

        // A JSON object without a telegram key, or one whose telegram cannot be parsed, ends here.
        if (content == null)
            throw new BosMonFormatException();
    }

    public ILocation Location => location;

    /// <summary>
    /// Location is the only field settable after construction; GetSerializedData writes it only
    /// when non-null.
    /// </summary>
    public void SetLocation(ILocation location)
    {
        this.location = location;
    }

    public int Id => id;

    public string Speech => speech;

    public IVariablesCollection Variables => variables;

    public IBosMonSerializable Content => content;

    public string Ringtone => ringtone;

    public string Description => description;

    public int Flags => flags;

    public string Response => response;

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInformation)
    {
        // Null additional info counts as non-numeric, selecting the readable key names.
        bool numeric = additionalInformation?.Numeric == true;

        writer.Begin();

        // Zero ids, zero flags and null or empty strings are omitted. Example: id 5, flags 0,
        // ringtone "bell" with named keys writes id "5" and ringtone "bell", then the content; Id
        // is written as text while Flags is written as an int.
        if (Id != 0)
            writer.Write(numeric ? SerializationConstants.AttributeNumericId : "id", Id.ToString());

        if (!string.IsNullOrEmpty(Response))
            writer.Write(numeric ? SerializationConstants.AttributeNumericResponse : "response", Response);

        if (Flags != 0)
            writer.Write(numeric ? SerializationConstants.AttributeNumericFlags : "flags", Flags);

        if (!string.IsNullOrEmpty(Ringtone))
            writer.Write(numeric ? SerializationConstants.AttributeNumericRingtone : "ringtone", Ringtone);

        if (!string.IsNullOrEmpty(Speech))
            writer.Write(numeric ? SerializationConstants.AttributeNumericSpeechText : "speech", Speech);

        if (!string.IsNullOrEmpty(Description))
            writer.Write(numeric ? SerializationConstants.AttributeNumericDescription : "description", Description);

        // The location is cast to IBosMonSerializable, so one that does not implement it throws an
        // InvalidCastException.
        if (Location != null)
            writer.Write(((IBosMonSerializable)Location).GetSerializedObjectName(additionalInformation), (IBosMonSerializable)Location, additionalInformation);

        // Content is written unconditionally and last, under the name it reports for the same
        // additional info.
        writer.Write(Content.GetSerializedObjectName(additionalInformation), Content, additionalInformation);

        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInformation)
    {
        return additionalInformation?.Numeric == true ? SerializationConstants.LongObjectNameTelegramMobileEvent : SerializationConstants.ObjectNameTelegramMobileEvent;
    }
}
