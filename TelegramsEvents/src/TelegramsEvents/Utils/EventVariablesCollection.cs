/*
 * Builds a string-keyed map of a received telegram's values and uses it to fill %name%
 * placeholders in text templates. The constructor reads the timestamp, the address, type-specific
 * fields for ZVEI, FMS and POCSAG telegrams, and the optional description. ReplaceVariables then
 * reads those keys back through Get, with fallbacks for any that are missing. Keys the constructor
 * never sets, such as CHANNELNAME, can be added by callers through the dictionary indexer before
 * replacing.
 */
using System;
using System.Collections.Generic;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using CommonCode.Globalize;

namespace TelegramsEvents.Utils
{
    public class EventVariablesCollection : Dictionary<string, string>
    {
        /// <summary>
        /// These constants are dictionary keys, while the placeholders in ReplaceVariables have
        /// their own lowercase names: for example, %shortdescription% reads SHORT_DESCRIPTION and
        /// %sourceid% reads ADDRESS.
        /// </summary>
        public const string TYPE = "type";
        public const string TIMESTAMP = "timestamp";
        public const string SOURCEID = "sourceid";
        public const string LOCATION = "location";
        public const string SHORT_DESCRIPTION = "shortDescription";
        public const string LONG_DESCRIPTION = "longDescription";
        public const string ADDRESS = "address";
        public const string MESSAGE = "message";
        public const string FUNCTION = "function";
        public const string DIRECTION = "direction";
        public const string STATUS = "status";
        public const string CHANNELNAME = "channelname";

        public EventVariablesCollection(ITelegram telegram, IDescription description)
        {
            // Stored as text that ReplaceVariables turns back into DateTime ticks with long.Parse,
            // so it must be an integer tick count.
            this[TIMESTAMP] = telegram.Timestamp.ToString();
            // Only one type branch runs; a telegram of none of these types leaves TYPE, MESSAGE,
            // STATUS, DIRECTION and FUNCTION unset.
            if (telegram is ZveiTelegram || telegram is ZveiDtmfTelegram)
            {
                this[TYPE] = STR.SYSTEM_TELEGRAMTYPE.TELEGRAMTYPE_ZVEI;

            }
            else
                if (telegram is FmsTelegram)
                {
                    FmsTelegram fmsTelegram = (FmsTelegram)telegram;
                    this[TYPE] = STR.SYSTEM_TELEGRAMTYPE.TELEGRAMTYPE_FMS;
                    this[MESSAGE] = fmsTelegram.Msg;
                    // Zero-padded to three digits: status 5 becomes "005".
                    this[STATUS] = fmsTelegram.Status.ToString("000");
                    this[DIRECTION] = fmsTelegram.GetDirection().ToString();
                }
                else
                    if (telegram is PocsagTelegram)
                    {
                        PocsagTelegram pocsagTelegram = (PocsagTelegram)telegram;
                        this[TYPE] = STR.SYSTEM_TELEGRAMTYPE.TELEGRAMTYPE_POCSAG;
                        this[MESSAGE] = pocsagTelegram.Msg;
                        this[FUNCTION] = pocsagTelegram.Func;
                    }
            // Without a description, the three description keys stay absent and their placeholders
            // are replaced with empty text.
            if (description != null)
            {
                this[LOCATION] = description.Location;
                this[SHORT_DESCRIPTION] = description.ShortDescription;
                this[LONG_DESCRIPTION] = description.LongDescription;
            }
            this[ADDRESS] = telegram.Address;
        }

        /// <summary>
        /// Returns null for a missing key; ReplaceVariables uses this only for %type%, which
        /// String.Replace removes when TYPE is absent.
        /// </summary>
        public string Get(string key)
        {
            string value;
            if (TryGetValue(key, out value))
                return value;
            return null;
        }

        public string ReplaceVariables(string inputString)
        {
            return ReplaceVariables(inputString, this);
        }

        
        public string Get(string key, string defaultValue)
        {
            string value;
            if (TryGetValue(key, out value))
                return value;
            return defaultValue;
        }

        public static string ReplaceVariables(string inputString, EventVariablesCollection variables)
        {
            // A missing TIMESTAMP falls back to "0", which gives zero ticks and sends every time
            // placeholder to the blank branch below; a non-numeric value makes long.Parse throw.
            DateTime d = new DateTime(long.Parse(variables.Get(TIMESTAMP, "0")));
            inputString = inputString.Replace("%type%", variables.Get(TYPE));
            if (d.Ticks != 0)
            {
                // "U" is the universal full date/time pattern, which converts d to UTC before
                // formatting, unlike the other time placeholders here.
                inputString = inputString.Replace("%time%", d.ToString("U"));
                inputString = inputString.Replace("%datetime%", d.ToString("U"));
                // zzz appends the local UTC offset, because d was built from bare ticks and has
                // unspecified kind.
                inputString = inputString.Replace("%timestamp%", d.ToString("yyyy-MM-dd HH:mm:sszzz"));
                // The telegram's ticks are local time: converted to seconds since 1970-01-01 UTC.
                long unixTimestamp = BosMon.Utils.Misc.ConvertToUnixTimestamp(d);
                inputString = inputString.Replace("%unixtimestamp%", unixTimestamp.ToString());
                // %mm% is the month; minutes are %sb%, with %sa% the 24-hour hour and %sc% the
                // seconds.
                inputString = inputString.Replace("%dd%", d.ToString("dd"));
                inputString = inputString.Replace("%mm%", d.ToString("MM"));
                inputString = inputString.Replace("%yyyy%", d.ToString("yyyy"));
                inputString = inputString.Replace("%sa%", d.ToString("HH"));
                inputString = inputString.Replace("%sb%", d.ToString("mm"));
                inputString = inputString.Replace("%sc%", d.ToString("ss"));
            }
            else
            {
                // Blanks the same ten placeholders so that none of them remains literally in the
                // output.
                inputString = inputString.Replace("%time%", string.Empty);
                inputString = inputString.Replace("%datetime%", string.Empty);
                inputString = inputString.Replace("%timestamp%", string.Empty);
                inputString = inputString.Replace("%unixtimestamp%", string.Empty);
                inputString = inputString.Replace("%dd%", string.Empty);
                inputString = inputString.Replace("%mm%", string.Empty);
                inputString = inputString.Replace("%yyyy%", string.Empty);
                inputString = inputString.Replace("%sa%", string.Empty);
                inputString = inputString.Replace("%sb%", string.Empty);
                inputString = inputString.Replace("%sc%", string.Empty);
            }

            // Missing keys give empty text here rather than null.
            inputString = inputString.Replace("%sourceid%", variables.Get(ADDRESS, string.Empty));
            inputString = inputString.Replace("%location%", variables.Get(LOCATION, string.Empty));
            inputString = inputString.Replace("%message%", variables.Get(MESSAGE, string.Empty));
            inputString = inputString.Replace("%status%", variables.Get(STATUS, string.Empty));
            inputString = inputString.Replace("%direction%", variables.Get(DIRECTION, string.Empty));
            inputString = inputString.Replace("%function%", variables.Get(FUNCTION, string.Empty));
            inputString = inputString.Replace("%shortdescription%", variables.Get(SHORT_DESCRIPTION, string.Empty));
            inputString = inputString.Replace("%longdescription%", variables.Get(LONG_DESCRIPTION, string.Empty));
            inputString = inputString.Replace("%channel%", variables.Get(CHANNELNAME, string.Empty));

            return inputString;
        }
    }
}
