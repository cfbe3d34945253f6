/*
 * Maps a received telegram's address to another address; this base class returns every input
 * unchanged, and subclasses override the typed overloads to change that. Rewrite(ITelegram) checks
 * the runtime type and forwards to the matching virtual overload, so a subclass override is
 * reached through either entry point.
 */
namespace PelneNor.AddressRewrite
{
    using BosMon.Data;
    using BosMon.Data.Telegrams;

    public class AddressRewriter
    {
        public virtual string Rewrite(string address, ITelegramSource source)
        {
            return address;
        }

        public virtual ITelegram Rewrite(ITelegram telegram)
        {
            if (telegram is PocsagTelegram)
            {
                return this.Rewrite((PocsagTelegram) telegram);
            }
            if (telegram is FmsTelegram)
            {
                return this.Rewrite((FmsTelegram) telegram);
            }
            if (telegram is ZveiTelegram)
            {
                return this.Rewrite((ZveiTelegram) telegram);
            }
            if (telegram is ZveiDtmfTelegram)
            {
                return this.Rewrite((ZveiDtmfTelegram) telegram);
            }
            // Telegram types other than these four are returned as is, without reaching any typed
            // overload.
            return telegram;
        }

        public virtual PocsagTelegram Rewrite(PocsagTelegram telegram)
        {
            return telegram;
        }

        public virtual FmsTelegram Rewrite(FmsTelegram telegram)
        {
            return telegram;
        }

        public virtual ZveiDtmfTelegram Rewrite(ZveiDtmfTelegram telegram)
        {
            return telegram;
        }

        public virtual ZveiTelegram Rewrite(ZveiTelegram telegram)
        {
            return telegram;
        }
    }
}
