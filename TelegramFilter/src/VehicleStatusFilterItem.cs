/*
 * Describes one filter rule for vehicle status telegrams, adding status and direction patterns to
 * the address, location and description fields from GenericTypeFilterItem. The rule moves between
 * an eight-field delimited string (ToSerializedString and the string constructor), configuration
 * storage (WriteConfiguration, ReadConfiguration and the property setters) and a display text
 * (ToString). Two IsMatching overloads run the same sequence of checks: one works on loose values,
 * and the other on a StatusTelegram whose description comes from its extensions. The first failing
 * check returns false.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BosMon.Prefs;
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

namespace TelegramFilter.Filter
{
    public class VehicleStatusFilterItem : GenericTypeFilterItem<StatusTelegram>
    {
        protected const string CFG_STATUS = "status";
        protected const string CFG_DIRECTION = "direction";

        private string m_status;
        private string m_direction;
        
        /// <summary>
        /// Status and direction start as DEFAULT_REGEX_STRING, which IsMatching treats as
        /// match-all.
        /// </summary>
        public VehicleStatusFilterItem()
            : base()
        {
            m_status = DEFAULT_REGEX_STRING;
            m_direction = DEFAULT_REGEX_STRING;
        }
        /// <summary>
        /// Leaves status and direction unset until ReadConfiguration reads them from storage.
        /// </summary>
        public VehicleStatusFilterItem(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        /// <summary>
        /// Parses ToSerializedString output, which must have exactly eight fields starting with the
        /// status object tag (compared case-insensitively). A wrong count throws
        /// BosMonFormatException and a wrong tag throws BosMonArgumentException.
        /// </summary>
        public VehicleStatusFilterItem(string from)
            :base()
        {
            string [] fields = Split(from);
            if (fields.Length != 8) throw new BosMonFormatException();

            int i = 0;

            if (false == fields[i++].Equals(Telegram.OBJECT_STATUS, StringComparison.OrdinalIgnoreCase))
                throw new BosMonArgumentException();

            // Only "0" or "False" disable Show; any other field text enables it.
            m_show = (fields[i] == "0" || fields[i] == "False") ? false : true;
            i++;
            m_address = fields[i++];
            m_location = fields[i++];
            m_shortDescription = fields[i++];
            m_description = fields[i++];
            m_status = fields[i++];
            m_direction = fields[i++];
        }

        /// <summary>
        /// Values are stored exactly as given; Clone uses this constructor to copy every field.
        /// </summary>
        public VehicleStatusFilterItem(bool show, string number, string location,
            string shortDescription, string description,
            string status, string direction)
            : base(show, number, location, shortDescription, description)
        {
            m_status = status;
            m_direction = direction;
        }

        public override object Clone()
        {
            return new VehicleStatusFilterItem(Show, Address, Location, ShortDescription, Description,
                Status, Direction);
        }

        public string Status
        {
            get { return m_status; }
            // Each setter updates the field and passes the value to WriteIfNotNull under its
            // configuration key.
            set { m_status = value; WriteIfNotNull(CFG_STATUS, value); }
        }
        public string Direction
        {
            get { return m_direction; }
            set { m_direction = value; WriteIfNotNull(CFG_DIRECTION, value); }
        }

        /// <summary>
        /// The direction is turned into text before matching: ToVehicle becomes "1" and any other
        /// direction becomes "0", so a pattern of "1" selects telegrams sent to the vehicle.
        /// </summary>
        public bool IsDirectionMatching(StatusTelegram.DIRECTION direction)
        {
            return IsRegexMatching(m_direction, (direction == StatusTelegram.DIRECTION.ToVehicle) ? "1" : "0");
        }
        /// <summary>
        /// Unlike the guarded calls in IsMatching, these helpers run the regex even when the
        /// pattern is DEFAULT_REGEX_STRING.
        /// </summary>
        public bool IsStatusMatching(string status)
        {
            return IsRegexMatching(m_status, status);
        }

        /// <summary>
        /// Lets callers filter without a StatusTelegram. The order of checks and the empty-string
        /// substitution for a null description are the same as in the telegram overload below.
        /// </summary>
        public bool IsMatching(string address, StatusTelegram.DIRECTION direction, string status, IDescriptionWithLocation description)
        {
            if (false == IsAddressMatching(address)) return false;
            // The regex runs only for non-default patterns, so a default pattern accepts any
            // direction or status.
            if (m_direction != DEFAULT_REGEX_STRING && false == IsDirectionMatching(direction)) return false;
            if (m_status != DEFAULT_REGEX_STRING && false == IsStatusMatching(status)) return false;

            if (false == IsLocationMatching(description == null ? String.Empty : description.Location))
                return false;
            if (false == IsDescriptionMatching(description == null ? String.Empty : description.LongDescription))
                return false;
            if (false == IsShortDescriptionMathing(description == null ? String.Empty : description.ShortDescription))
                return false;

            return true;
        }
        /// <summary>
        /// Throws on a null telegram; the status is converted with ToString before it is matched.
        /// </summary>
        public override bool IsMatching(StatusTelegram telegram)
        {
            if (null == telegram) throw new BosMonArgumentNullException();

            if (false == IsAddressMatching(telegram.Address)) return false;

            if (m_direction != DEFAULT_REGEX_STRING && false == IsDirectionMatching(telegram.Direction)) return false;

            if (m_status != DEFAULT_REGEX_STRING && false == IsStatusMatching(telegram.Status.ToString())) return false;

            // A description that is missing from the extensions, or that does not implement
            // IDescriptionWithLocation, becomes null here and is replaced by empty strings in the
            // checks that follow.
            IDescriptionWithLocation description = telegram.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as IDescriptionWithLocation;

            if (false == IsLocationMatching(description == null ? String.Empty : description.Location))
                return false;
            if (false == IsDescriptionMatching(description == null ? String.Empty : description.LongDescription))
                return false;
            if (false == IsShortDescriptionMathing(description == null ? String.Empty : description.ShortDescription))
                return false;

            return true;
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // Copies the base keys and then appends three entries that default to
                // DEFAULT_REGEX_STRING; with four base keys, for example, the result holds seven,
                // and the appended ones sit at indices 4 to 6.
                TKeyVal<string>[] vars = base.StringVariables;
                TKeyVal<string>[] newVars = new TKeyVal<string>[vars.Length + 3];

                int i;
                for (i = 0; i < vars.Length; i++)
                {
                    newVars[i] = vars[i];
                }

                newVars[i++] = new TKeyVal<string>(CFG_STATUS, DEFAULT_REGEX_STRING);
                newVars[i++] = new TKeyVal<string>("message", DEFAULT_REGEX_STRING);
                newVars[i++] = new TKeyVal<string>(CFG_DIRECTION, DEFAULT_REGEX_STRING);
                
                return newVars;
            }
        }

        public override void ReadConfiguration()
        {
            // Rejects storage whose object type is not the status tag before any field is read.
            if (Storage.ReadString(CFG_OBJTYPE) != Telegram.OBJECT_STATUS)
                throw new BosMonInternalException("inconsistent configuration reading attempt");
            
            base.ReadConfiguration();
            m_status = Storage.ReadString(CFG_STATUS);
            m_direction = Storage.ReadString(CFG_DIRECTION);
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            // This tag is the value ReadConfiguration checks when the item is read back.
            Storage.Write(CFG_OBJTYPE, Telegram.OBJECT_STATUS);
            Storage.Write(CFG_STATUS, m_status);
            Storage.Write(CFG_DIRECTION, m_direction);
        }

        public override string ToSerializedString()
        {
            // Field order must match the string constructor: tag, show as "1" or "0", address,
            // location, short description, description, status, direction.
            string str = FIELD_START_CHARACTER + Telegram.OBJECT_STATUS + FIELD_SEPERATING_CHARACTER
                + (m_show ? "1" : "0") + FIELD_SEPERATING_CHARACTER
                + m_address + FIELD_SEPERATING_CHARACTER
                + m_location + FIELD_SEPERATING_CHARACTER
                + m_shortDescription + FIELD_SEPERATING_CHARACTER
                + m_description + FIELD_SEPERATING_CHARACTER
                + m_status + FIELD_SEPERATING_CHARACTER
                + m_direction;

            return str;
        }
        /// <summary>
        /// Builds the display text from the type prefix, a hide marker when Show is false, and then
        /// each non-default pattern followed by a separator.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            string outStr = FILTERTYPE_PREFIX_STATUS + TelegramFilter.FILTER_SHOW_PREFIX;
            if (false == m_show) outStr += TelegramFilter.FILTER_HIDE_TEXT;

            if (m_address != DEFAULT_REGEX_STRING)
                str += m_address + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_location != DEFAULT_REGEX_STRING)
                str += m_location + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_shortDescription != DEFAULT_REGEX_STRING)
                str += m_shortDescription + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_description != DEFAULT_REGEX_STRING)
                str += m_description + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_status != DEFAULT_REGEX_STRING)
                str += m_status + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;
            if (m_direction != DEFAULT_REGEX_STRING)
                str += m_direction + TelegramFilter.FILTER_SEPERATOR_SHORT_TEXT;

            // With no non-default pattern the 'any' text is appended; otherwise the last two
            // characters are cut off to drop the separator after the final pattern.
            if (str.Length == 0)
                str = outStr + TelegramFilter.FILTER_ANY_TEXT;
            else
                str = outStr + str.Substring(0, str.Length - 2);

            return str;
        }
    }
}
