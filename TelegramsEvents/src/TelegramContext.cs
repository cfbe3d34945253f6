/*
 * Bundles the variables, label, alarm source and telegram of one telegram into a single object
 * that is set once in the constructor and only read through getters afterwards.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

internal sealed class TelegramContext
{
    private AlarmSource m_AlarmSource;

    private ITelegram m_Telegram;

    private string m_Label;

    private IVariablesCollection m_Variables;

    /// <summary>
    /// Arguments are stored unchecked, null included.
    /// </summary>
    public TelegramContext(IVariablesCollection variables, string label, AlarmSource alarmSource, ITelegram telegram)
    {
        this.m_Variables = variables;
        this.m_Label = label;
        this.m_AlarmSource = alarmSource;
        this.m_Telegram = telegram;
    }

    public IVariablesCollection GetVariables()
    {
        return this.m_Variables;
    }

    public AlarmSource GetAlarmSource()
    {
        return this.m_AlarmSource;
    }

    public ITelegram GetTelegram()
    {
        return this.m_Telegram;
    }

    public string GetLabel()
    {
        return this.m_Label;
    }
}
