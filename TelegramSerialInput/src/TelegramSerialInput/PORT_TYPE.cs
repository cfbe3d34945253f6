/*
 * Defines three port kinds; None is zero, so it is the default value.
 */
namespace TelegramSerialInput {
    public enum PORT_TYPE {
        None = 0,
        Com = 1,
        Tcp = 2
    }
}
