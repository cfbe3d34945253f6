/*
 * Declares two event delegate signatures, one passing an int id and one passing an SdsTelegram.
 */
using BosMon.Data.Telegrams;

namespace TetraInput.Communication
{
    public delegate void MessageEventHandler(object sender, int id);
    public delegate void MessageSentEventHandler(object sender, SdsTelegram telegram);
}
