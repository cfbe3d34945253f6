/*
 * Models a ZVEI telegram that can carry a single DTMF tone letter. The constructor checks the
 * five-character address and the tone together and throws BosMonArgumentException if they fail. It
 * then stores the tone, turning null into an empty string, and sets FLAG_IS_SIRENE when a tone is
 * present. Serialization writes the tone as "dtmf" ahead of the base data, and the formatted value
 * splits the address after its second character.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;

namespace BosMon.Data.Telegrams
{
    public sealed class ZveiDtmfTelegram : Telegram, IBosMonSerializable
    {
        public const int TYPE_ZVEIDTMF = 5;

        public ZveiDtmfTelegram(long foundTime, string value, string dtmfTone, uint flags, int sourceHashCode, object tag) :
                    base(foundTime, value, flags, sourceHashCode, tag)
        {
            if (!IsAddressValid(value, dtmfTone))
            {
                throw new BosMonArgumentException("Keine ZVEI Adresse");
            }
            // The null-to-empty conversion lets the length test below and DtmfTone's callers work
            // without a null check.
            m_dtmfTone = dtmfTone ?? "";
            if( m_dtmfTone.Length > 0 )
            {
                SetFlag(FLAG_IS_SIRENE);
            }
        }

        public static bool IsAddressValid(string address)
        {
            // The address must be exactly five characters, each a digit 0-9 or an uppercase 'A'.
            // For example, "12A45" passes, while "1234" and "12a45" fail.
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

        public static bool IsAddressValid(string address, string dtmfTone)
        {
            if (!IsAddressValid(address))
            {
                return false;
            }
            // A null or empty tone is accepted; any other tone must be exactly one lowercase
            // letter from 'a' to 'e', so "c" passes and "C" or "ab" fail.
            if (!string.IsNullOrEmpty(dtmfTone))
            {
                if (dtmfTone.Length != 1)
                {
                    return false;
                }
                if (dtmfTone[0] < 'a' || dtmfTone[0] > 'e')
                {
                    return false;
                }
            }
            return true;
        }

        public override string GetFormattedValue()
        {
            // For example, an Address of "12345" is shown as "12-345".
            return Address.Insert(2, "-");
        }

        public override int Type
        {
            get { return TYPE_ZVEIDTMF; }
        }

        public string DtmfTone
        {
            get { return m_dtmfTone; }           
        }
        private string m_dtmfTone = "";
        
        /// <summary>
        /// The constructor sets this flag whenever a tone is present.
        /// </summary>
        public const uint FLAG_IS_SIRENE = 0x00000002;

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            // The entry is left out when there is no tone, so a toneless telegram serializes
            // without a dtmf entry.
            if (!string.IsNullOrEmpty(m_dtmfTone))
            {
                writer.Write("dtmf", m_dtmfTone);
            }
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
