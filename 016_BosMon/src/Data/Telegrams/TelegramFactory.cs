using BosMon.Data.Telegrams;
using BosMon.Data.Location;
using BosMon.Data.DataProtocol;


namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Holds no state and offers only a parameterless constructor.
    /// </summary>
    public class TelegramFactory
    {
        public TelegramFactory()
        {

        }
    }
}
