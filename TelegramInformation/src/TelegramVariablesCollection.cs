/// <summary>
/// A variable collection named "Alarm" that exposes a telegram's alarm keywords. The keywords
/// extension is looked up on each TryGetValue call until it is found, then cached. The qualifiers
/// Short, Long and Formatted return true with KeyShort, KeyLong or Text. They return an empty
/// string when the telegram is null or has no such extension. Any other qualifier returns false
/// with null, and the name argument is never read.
/// </summary>
internal sealed class TelegramVariablesCollection : BosMon.Data.Variables.NamedVariablesCollection
{
    private BosMon.Data.Telegrams.ITelegram telegram;

    private BosMon.Data.Keyword.TelegramAlarmKeywords keywords = null;

    public TelegramVariablesCollection(BosMon.Data.Telegrams.ITelegram telegram) : base("Alarm")
    {
        this.telegram = telegram;
    }

    public override bool TryGetValue(string name, string qualifier, out string value)
    {
        if (keywords == null && telegram != null)
        {
            keywords = telegram.Extensions[TelegramInformation.TelegramInformationPlugin.TelegramKeywordsIndex] as BosMon.Data.Keyword.TelegramAlarmKeywords;
        }

        if (qualifier == "Short")
        {
            value = (keywords == null ? string.Empty : keywords.KeyShort);
            return true;
        }

        if (qualifier == "Long")
        {
            value = (keywords == null ? string.Empty : keywords.KeyLong);
            return true;
        }

        if (qualifier == "Formatted")
        {
            value = (keywords == null ? string.Empty : keywords.Text);
            return true;
        }

        value = null;
        return false;
    }
}
