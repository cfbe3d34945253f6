/*
 * A serializable telegram extension holding an alarm keyword in short and long form, its text and
 * an incident number.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
namespace BosMon.Data.Keyword
{
    public interface IAlarmKeywords : ITelegramExtension, IBosMonSerializable
    {
        string KeyShort { get; set; }

        string KeyLong { get; set; }

        string Text { get; set; }

        string IncidentNumber { get; set; }
    }

}
