/*
 * Names two network event formats, SIMPLE and FULL, with no logic attached.
 */
namespace TelegramsEvents.Utils
{
    public enum NETWORK_EVENT_FORMAT
    {
        SIMPLE,

        FULL
    }
}
