/*
 * Models a plain ZVEI telegram whose value must be a five-character address. The constructor
 * passes everything to the Telegram base and then throws BosMonArgumentException if IsAddressValid
 * rejects the value. GetFormattedValue inserts a hyphen after the second character.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;
using System;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Repräsentation des Zvei Telegrammes. Es enthält gefundene Zeit, multizier
    /// so wie eine Adresszeile mit den gefundenen 5 Ziffern.
    /// </summary>
    public sealed class ZveiTelegram : Telegram, IBosMonSerializable
    {
        public const int TYPE_ZVEI = 1;

        public ZveiTelegram(long foundTime, string value, uint flags, int sourceHashCode, object tag) : 
                    base(foundTime, value, flags, sourceHashCode, tag)
        {
            // The check runs after the base constructor, so an invalid value throws only once the
            // base has taken it.
            if (!IsAddressValid(value))
            {
                throw new BosMonArgumentException("Keine ZVEI Adresse");
            }
        }

        public static bool IsAddressValid(string address)
        {
            // Five characters, each a digit or an uppercase 'A', so "1A3A5" passes, while null or
            // "123456" fail.
            if (address == null || address.Length != 5)
            {
                return false;
            }
            for (int i = 0; i < 5; i++)
            {
                char c = address[i];
                if (c < '0' || c > '9')
                {
                    if (c != 'A')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override string GetFormattedValue()
        {
            // For example, "12345" becomes "12-345".
            return Address.Insert(2, "-");
        }

        public override int Type
        {
            get { return TYPE_ZVEI; }
        }
    }
}
