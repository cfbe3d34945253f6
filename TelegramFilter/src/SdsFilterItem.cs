/*
 * Describes one filter rule for SDS telegrams and moves it between three forms: a
 * separator-delimited string (written by ToSerializedString, parsed by the string constructor),
 * configuration storage (WriteConfiguration and ReadConfiguration, plus the per-property writes in
 * the setters), and a display text from ToString. IsMatching tests a telegram against the rule's
 * patterns in turn and returns false at the first one that fails. The address is checked first,
 * and the TetraIssi description attached to the telegram supplies the Opta, location and
 * description texts. A pattern left at DEFAULT_REGEX_STRING matches without running a regex. The
 * field order of the serialized string must be the same in the writer and the parser.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BosMon.Prefs;
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

using AddTelegramDescriptions;

namespace TelegramFilter.Filter
{
    public class SdsFilterItem : GenericTypeFilterItem<SdsTelegram>
    {
        /// <summary>
        /// Stored as its integer value in both the serialized string and the configuration, so the
        /// numeric assignments must not change; LIP, for example, is written and read back as 2.
        /// </summary>
        public enum SDSTYPE { Message = 0x00, Status = 0x01, LIP = 0x02 };

        protected const string CFG_OPTA = "opta";
        protected const string CFG_MESSAGE = "message";
        protected const string CFG_STATUS = "status";
        protected const string CFG_SDSTYPE = "sdsType";

        private string m_opta;
        private string m_message;
        private string m_status;
        private SDSTYPE m_sdsType;

        /// <summary>
        /// Starts with every SDS-specific pattern at DEFAULT_REGEX_STRING, which the matchers treat
        /// as match-all, and with the type set to Message.
        /// </summary>
        public SdsFilterItem()
            : base()
        {
            m_opta = DEFAULT_REGEX_STRING;
            m_message = DEFAULT_REGEX_STRING;
            m_status = DEFAULT_REGEX_STRING;
            m_sdsType = SDSTYPE.Message;
        }
        /// <summary>
        /// Leaves the SDS fields unset; ReadConfiguration fills them from the given storage when it
        /// is called.
        /// </summary>
        public SdsFilterItem(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        /// <summary>
        /// Parses the format produced by ToSerializedString, which must have exactly ten fields,
        /// the first being the SDS object tag compared case-insensitively. A wrong field count
        /// throws BosMonFormatException and a wrong tag throws BosMonArgumentException.
        /// </summary>
        public SdsFilterItem(string from)
            : base()
        {
            string[] fields = Split(from);
            if (fields.Length != 10) throw new BosMonFormatException();

            int i = 0;

            if (false == fields[i++].Equals(Telegram.OBJECT_SDS, StringComparison.OrdinalIgnoreCase))
                throw new BosMonArgumentException();

            // Only "0" or "False" yield false; any other text, such as "1", "True" or an empty
            // field, enables Show.
            m_show = (fields[i] == "0" || fields[i] == "False") ? false : true;
            i++;
            m_address = fields[i++];
            m_location = fields[i++];
            m_shortDescription = fields[i++];
            m_description = fields[i++];
            // int.Parse throws on non-numeric text; a number outside the enum, such as 7, is still
            // cast without error and kept as an unnamed SDSTYPE value.
            m_sdsType = (SDSTYPE)int.Parse(fields[i++]);
            m_opta = fields[i++];
            m_message = fields[i++];
            m_status = fields[i++];
        }

        /// <summary>
        /// Stores the values as given, without replacing null or empty patterns by
        /// DEFAULT_REGEX_STRING; Clone relies on this to copy every field unchanged.
        /// </summary>
        public SdsFilterItem(bool show, string number, string location,
            string shortDescription, string description,
            SDSTYPE sdsType, string opta, string message, string status)
            : base(show, number, location, shortDescription, description)
        {
            m_sdsType = sdsType;
            m_opta = opta;
            m_message = message;
            m_status = status;
        }

        public override object Clone()
        {
            return new SdsFilterItem(Show, Address, Location, ShortDescription, Description,
                SdsType, Opta, Message, Status);
        }

        public SDSTYPE SdsType
        {
            get { return m_sdsType; }
            // Each setter updates the field and also passes the value to WriteIfNotNull under its
            // own configuration key.
            set { m_sdsType = value; WriteIfNotNull(CFG_SDSTYPE, (int)value); }
        }
        public string Opta
        {
            get { return m_opta; }
            set { m_opta = value; WriteIfNotNull(CFG_OPTA, value); }
        }
        public string Message
        {
            get { return m_message; }
            // A null or empty message is kept in memory as DEFAULT_REGEX_STRING, so the filter
            // then accepts any message, while the value as given is what goes to WriteIfNotNull.
            set { m_message = ((null == value) || (0 == value.Length)) ? DEFAULT_REGEX_STRING : value; WriteIfNotNull(CFG_MESSAGE, value); }
        }
        public string Status
        {
            get { return m_status; }
            set { m_status = ((null == value) || (0 == value.Length)) ? DEFAULT_REGEX_STRING : value; WriteIfNotNull(CFG_STATUS, value); }
        }

        /// <summary>
        /// These three helpers skip the regex when the pattern is DEFAULT_REGEX_STRING and
        /// otherwise delegate to IsRegexMatching, passing the stored pattern first.
        /// </summary>
        protected bool IsMessageMatching(string message)
        {
            if (m_message == DEFAULT_REGEX_STRING) return true;
            return IsRegexMatching(m_message, message);
        }
        protected bool IsOptaMatching(string opta)
        {
            if (m_opta == DEFAULT_REGEX_STRING) return true;

            return IsRegexMatching(m_opta, opta);
        }
        protected bool IsStatusMatching(string status)
        {
            if (m_status == DEFAULT_REGEX_STRING) return true;

            return IsRegexMatching(m_status, status);
        }

        /// <summary>
        /// Throws on a null telegram. The checks return false at the first mismatch, in this order:
        /// address, then message or status depending on the telegram's runtime subtype (a telegram
        /// of neither subtype skips both), then the description fields.
        /// </summary>
        public override bool IsMatching(SdsTelegram telegram)
        {
            if (null == telegram) throw new BosMonArgumentNullException();

            if (false == IsAddressMatching(telegram.Address)) return false;

            SdsMessageTelegram msgTelegram = telegram as SdsMessageTelegram;
            if (null != msgTelegram)
            {
                if (false == IsMessageMatching(msgTelegram.Message)) return false;
            }
            SdsStatusTelegram statusTelegram = telegram as SdsStatusTelegram;
            if (null != statusTelegram)
            {
                // Status is converted with ToString so that the same string regex matching applies
                // to it.
                if (false == IsStatusMatching(statusTelegram.Status.ToString())) return false;
            }

            // Description data is looked up in the telegram's extensions under the description
            // plugin's index. When it is absent, an empty string is matched against each remaining
            // pattern, so such a telegram passes only where those patterns accept empty text.
            TetraIssiDescription idDescriptionInfo = (telegram).Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as TetraIssiDescription;

            if (false == IsOptaMatching(idDescriptionInfo == null ? String.Empty : idDescriptionInfo.Opta))
                return false;
            if (false == IsLocationMatching(idDescriptionInfo == null ? String.Empty : (idDescriptionInfo as DescriptionWithLocation<TetraIssiDescription>).Location))
                return false;
            if (false == IsDescriptionMatching(idDescriptionInfo == null ? String.Empty : (idDescriptionInfo as DescriptionWithLocation<TetraIssiDescription>).LongDescription))
                return false;
            if (false == IsShortDescriptionMathing(idDescriptionInfo == null ? String.Empty : (idDescriptionInfo as DescriptionWithLocation<TetraIssiDescription>).ShortDescription))
                return false;

            return true;
        }

        public override string ToSerializedString()
        {
            // Field order here must match the string constructor: tag, show as "1" or "0",
            // address, location, short description, description, SDS type as an integer, Opta,
            // message, status.
            string str = FIELD_START_CHARACTER + Telegram.OBJECT_SDS + FIELD_SEPERATING_CHARACTER
                + (m_show ? "1" : "0") + FIELD_SEPERATING_CHARACTER
                + m_address + FIELD_SEPERATING_CHARACTER
                + m_location + FIELD_SEPERATING_CHARACTER
                + m_shortDescription + FIELD_SEPERATING_CHARACTER
                + m_description + FIELD_SEPERATING_CHARACTER
                + ((int)m_sdsType).ToString() + FIELD_SEPERATING_CHARACTER
                + m_opta + FIELD_SEPERATING_CHARACTER
                + m_message + FIELD_SEPERATING_CHARACTER
                + m_status;

            return str;
        }

        public override void ReadConfiguration()
        {
            // Checks the stored object type before reading anything, so a configuration entry for
            // another filter kind is rejected instead of being read into this item.
            if (Storage.ReadString(CFG_OBJTYPE) != Telegram.OBJECT_SDS)
                throw new BosMonInternalException("inconsistent configuration reading attempt");
            
            base.ReadConfiguration();
            m_sdsType = (SDSTYPE)Storage.ReadInteger(CFG_SDSTYPE);
            m_opta = Storage.ReadString(CFG_OPTA);
            m_message = Storage.ReadString(CFG_MESSAGE);
            m_status = Storage.ReadString(CFG_STATUS);
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            // This object type tag is the value ReadConfiguration checks when the item is read
            // back.
            Storage.Write(CFG_OBJTYPE, Telegram.OBJECT_SDS);
            Storage.Write(CFG_SDSTYPE, (int)m_sdsType);
            Storage.Write(CFG_OPTA, m_opta);
            Storage.Write(CFG_MESSAGE, m_message);
            Storage.Write(CFG_STATUS, m_status);
        }


        /// <summary>
        /// Builds the display text from the type prefix, a hide marker when Show is false, and each
        /// non-default pattern followed by a separator.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            string outStr = FILTERTYPE_PREFIX_SDS + TelegramFilter.FILTER_SHOW_PREFIX;
            if (false == m_show) outStr += TelegramFilter.FILTER_HIDE_TEXT;

            if (m_address != DEFAULT_REGEX_STRING)
                str += m_address + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_opta != DEFAULT_REGEX_STRING)
                str += m_opta + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_location != DEFAULT_REGEX_STRING)
                str += m_location + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_shortDescription != DEFAULT_REGEX_STRING)
                str += m_shortDescription + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_description != DEFAULT_REGEX_STRING)
                str += m_description + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_message != DEFAULT_REGEX_STRING)
                str += m_message + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_status != DEFAULT_REGEX_STRING)
                str += m_status + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;

            // With no non-default pattern the 'any' text is shown; otherwise the last two
            // characters are cut off to drop the separator appended after the final pattern.
            if (str.Length == 0)
                str = outStr + TelegramFilter.FILTER_ANY_TEXT;
            else
                str = outStr + str.Substring(0, str.Length - 2);

            return str;
        }

        /// <summary>
        /// Declares the configuration keys this type adds, with their defaults, merged after those
        /// of the base class; the SDS type defaults to 0, which is Message.
        /// </summary>
        public override TKeyVal<int>[] IntVariables
        {
            get { return Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(CFG_SDSTYPE, 0) }); }
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // All three string keys default to DEFAULT_REGEX_STRING, the same values the
                // parameterless constructor sets.
                return Merge(base.StringVariables, new TKeyVal<string>[] {
                    new TKeyVal<string>(CFG_OPTA, DEFAULT_REGEX_STRING),
                    new TKeyVal<string>(CFG_MESSAGE, DEFAULT_REGEX_STRING),
                    new TKeyVal<string>(CFG_STATUS, DEFAULT_REGEX_STRING) });
            }
        }
    }
}
