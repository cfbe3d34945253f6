/*
 * TelegramFactory holds no state, and its constructor does nothing.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Location;


namespace BosMon.Data.Telegrams
{
    public class TelegramFactory
    {
        public TelegramFactory()
        {

        }
    }
}
