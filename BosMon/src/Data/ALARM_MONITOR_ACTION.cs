/*
 * Three alarm monitor actions; the other names are aliases sharing the Reset or Show value.
 */
namespace BosMon.Data
{
    public enum ALARM_MONITOR_ACTION
    {
        None,
        Reset,
        Show,
        Idle = Reset, ALARM_MONITOR_ACTION__NO_ALARM = Reset, TelegramDisplay = Show, ALARM_MONITOR__ACTION_ACTIVE = Show,
    }
}
