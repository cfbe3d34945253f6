using BosMon.Exceptions;

using System;

namespace BosMon.Data.Variables
{
    /// <summary>
    /// Represents the 'root' collection of variables. This class has some standard variables that are almost always usefull.
    /// </summary>
    public class RootContainerVariablesCollection : ContainerVariablesCollection
    {
        private System.DateTime m_dateTime;
        private string m_channelName;
        private string m_message;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">A data object</param>
        /// <param name="dateTime">Date time of message reception</param>
        /// <param name="message">Message content</param>
        /// <param name="channelName">Channel name</param>
        public RootContainerVariablesCollection(object data, DateTime dateTime, string message, string channelName) : base(data)
        {
            // Message and channel name must be non-null because %meldung% and %kanal% return them
            // directly.
            if (message == null || channelName == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_dateTime = dateTime;
            m_channelName = channelName;
            m_message = message;
        }

        /// <summary>
        /// Formats the time elapsed since an event
        /// </summary>
        /// <param name="separator">Seperator (string) of format xx_xx_xx or xx:xx:xx</param>
        /// <returns>xx_xx_xx or xx:xx:xx, depending on the passed separator</returns>
        private string FormatElapsed(string separator)
        {
            // Uses local time, so m_dateTime is expected to be a local time as well.
            TimeSpan elapsedTime = DateTime.Now - m_dateTime;
            if (elapsedTime < TimeSpan.Zero)
            {
                // A reception time in the future gives "00:00:00" instead of negative parts.
                elapsedTime = TimeSpan.Zero;
            }
            // Hours are total hours, not wrapped at 24: 26 h 5 min 7 s gives "26:05:07".
            return (((long)elapsedTime.TotalHours).ToString("00") + separator + elapsedTime.Minutes.ToString("00") + separator + elapsedTime.Seconds.ToString("00"));
        }


        /// <summary>
        /// Tries to get a value from a given collection and key. For standard variables the prefix is null or empty.
        /// <![CDATA[
        /// Standard Values:
        /// %meldung% Message content
        /// %kanal% Channel name unique
        /// %stunde% Hours of message reception
        /// %minute% Minutes of message reception
        /// %sekunde% Seconds of message reception
        /// %jahr% Year of message reception
        /// %monat% Month of message reception
        /// %tag% Day of message reception
        /// %zeit% Date time of message reception: "dd.MM.yyyy HH:mm:ss"
        /// %zeit1%	Date time of message reception: "dd.MM.yyyy HH:mm:ss"
        /// %zeit2%	Date time of message reception: "dd_MM_yyyy_HH_mm_ss"
	    /// %zeit3%	Date time of message reception in seconds since 01.01.0001
        /// %vergangen1% Elapsed time since message reception (formatted: hh:mm:ss)
        /// %vergangen2% Elapsed time since message reception (formatted: hh_mm_ss)
        /// ]]>
        /// </summary>
        /// <param name="prefix">Optional collection prefix</param>
        /// <param name="key">value key</param>
        /// <param name="value">[OUT] Returned value</param>
        /// <returns>True if value was found</returns>
        public override bool TryGetValue(string prefix, string key, out string value)
        {
            // Standard variables are only answered when there is no prefix; any prefix goes to the
            // named collections.
            if (prefix == null || prefix.Length == 0)
            {
                // Key matching is case-sensitive here, unlike the case-insensitive prefix lookup
                // in the base class.
                switch (key)
                {
                    case "zeit":
                    case "zeit1":
                        value = m_dateTime.ToString("dd.MM.yyyy HH:mm:ss");
                        return true;
                    case "zeit2":
                        value = m_dateTime.ToString("dd_MM_yyyy_HH_mm_ss");
                        return true;
                    case "zeit3":
                        // 10,000,000 ticks make one second, so this is whole seconds since
                        // 01.01.0001, e.g. 63,000,000,000,000,000 ticks give 6,300,000,000.
                        value = (m_dateTime.Ticks / 10000000).ToString();
                        return true;
                    case "vergangen1":
                        value = this.FormatElapsed(":");
                        return true;
                    case "vergangen2":
                        value = this.FormatElapsed("_");
                        return true;
                    case "tag":
                        value = m_dateTime.ToString("dd");
                        return true;
                    case "monat":
                        value = m_dateTime.ToString("MM");
                        return true;
                    case "jahr":
                        value = m_dateTime.ToString("yyyy");
                        return true;
                    case "stunde":
                        value = m_dateTime.ToString("HH");
                        return true;
                    case "minute":
                        value = m_dateTime.ToString("mm");
                        return true;
                    case "sekunde":
                        value = m_dateTime.ToString("ss");
                        return true;
                    case "kanal":
                        value = m_channelName;
                        return true;
                    case "meldung":
                        value = m_message;
                        return true;
                    default:
                        // Unlike the base classes, a miss here sets value to null rather than an
                        // empty string.
                        value = null;
                        return false;
                }
            }

            // Non-empty prefixes are resolved through the named sub-collections of the base class.
            return base.TryGetValue(prefix, key, out value);
        }
    }
}
