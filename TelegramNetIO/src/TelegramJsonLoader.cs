/*
 * Turns a JSON message body into a telegram record. The body is parsed, and a record is built,
 * together with the given variables, only when the body has a "Telegram" member. The two overloads
 * differ only in the record type they build. When the record's content is an ITelegram, the
 * description plugin adds its description before the method returns.
 */
using AddTelegramDescriptions;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Utils;

internal sealed class TelegramJsonLoader
{
    public static bool LoadTelegramEntry(string messageBody, IVariablesCollection variables, out StationAlarmNotification record)
    {
        JsonObject jsonObject = SimpleJson.DeserializeObject<JsonObject>(messageBody);
        
        // Without a "Telegram" member, the out value is null and the method returns false.
        if (jsonObject.ContainsKey("Telegram"))
        {
            record = new StationAlarmNotification((JsonObject)jsonObject["Telegram"], variables);

            if (record.Content is ITelegram tlg)
            {
                AddDescription(tlg);
            }

            return true;
        }
        else
        {
            record = null;
            return false;
        }
    }

    public static bool LoadTelegramEntry(string messageBody, IVariablesCollection variables, out TelegramEvent record)
    {
        JsonObject jsonObject = SimpleJson.DeserializeObject<JsonObject>(messageBody);
        
        if (jsonObject.ContainsKey("Telegram"))
        {
            record = new TelegramEvent((JsonObject)jsonObject["Telegram"], variables);
            
            if (record.Content is ITelegram tlg)
            {
                AddDescription(tlg);
            }

            return true;
        }
        else
        {
            record = null;
            return false;
        }
    }

    private static void AddDescription(ITelegram telegram)
    {
        AddTelegramDescriptionsPlugin.AddDescription(telegram);
    }
}
