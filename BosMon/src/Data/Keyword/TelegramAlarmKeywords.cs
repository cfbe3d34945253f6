using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

using System.Collections.Generic;

namespace BosMon.Data.Keyword
{
    /// <summary>
    /// Alarm keywords (Keyword1, Keyword2, Additional text, Incident number) which Telegram objects hold
    /// </summary>
    public class TelegramAlarmKeywords : IAlarmKeywords, ITelegramExtension, IBosMonSerializable
    {
        private string m_keyShort;
        private string m_keyLong;
        private string m_text;
        private string m_incidentNumber;

        /// <summary>
        /// Initializes a new instance of TelegramAlarmKeywords.
        /// </summary>
        /// <param name="keyShort">Short keyword (Keyword1)</param>
        /// <param name="keyLong">Long keyword (Keyword2)</param>
        /// <param name="text">Additional text</param>
        /// <param name="incidentNumber">Incident number</param>
        public TelegramAlarmKeywords(string keyShort, string keyLong, string text, string incidentNumber)
        {
            // Goes through the setters so null arguments become empty strings.
            KeyShort = keyShort;
            KeyLong = keyLong;
            Text = text;
            IncidentNumber = incidentNumber;
        }

        /// <summary>
        /// Initializes an empty TelegramAlarmKeywords instance.
        /// </summary>
        public TelegramAlarmKeywords()
        {
            // Fields are set directly to empty strings so the properties never return null.
            m_keyShort = string.Empty;
            m_keyLong = string.Empty;
            m_text = string.Empty;
            m_incidentNumber = string.Empty;
        }

        /// <summary>
        /// Short keyword (Keyword1)
        /// </summary>
        public string KeyShort
        {
            get
            {
                return m_keyShort;
            }

            set
            {
                // Null is normalised to empty here and in the other setters, so callers may test
                // Length without a null check.
                m_keyShort = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Long keyword (Keyword2)
        /// </summary>
        public string KeyLong
        {
            get
            {
                return m_keyLong;
            }

            set
            {
                m_keyLong = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Additional alarm text
        /// </summary>
        public string Text
        {
            get
            {
                return m_text;
            }

            set
            {
                m_text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Alarm incident number
        /// </summary>
        public string IncidentNumber
        {
            get
            {
                return m_incidentNumber;
            }

            set
            {
                m_incidentNumber = value ?? string.Empty;
            }
        }
        #region ITelegramExtension Members

        /// <summary>
        /// Extension name.
        /// </summary>
        public string ExtensionName { get { return "Keywords"; } }

        /// <summary>
        /// This object has to be stored in telegram storage.
        /// </summary>
        public bool StoreInStorage { get { return true; } }



        #endregion

        /// <summary>
        /// Creates an AlarmKeywords-instance from given dictionary (usually parsed by FMS parser).
        /// </summary>
        /// <param name="dict">Dictionary containing keywords</param>
        /// <returns>Created instance of IAlarmKeywords or null if dictionary couldn't be parsed</returns>
        public static IAlarmKeywords FromDictionary(IDictionary<string, object> dict)
        {
            // The keys match the ones GetSerializedData writes, so serialised data can be read
            // back by this method.
            TelegramAlarmKeywords alarmKeywords = new TelegramAlarmKeywords();
            bool isEmpty = true;

            object result;
            // Any present key counts, even if its value is an empty string; a null value throws on
            // ToString.
            if (dict.TryGetValue(XmlTags.SHORT_KEYWORDS_TXT, out result))
            {
                isEmpty = false;
                alarmKeywords.KeyShort = result.ToString();
            }
            if (dict.TryGetValue(XmlTags.FULL_KEYWORDS_TXT, out result))
            {
                isEmpty = false;
                alarmKeywords.KeyLong = result.ToString();
            }
            if (dict.TryGetValue(XmlTags.ALARMTEXT_TXT, out result))
            {
                isEmpty = false;
                alarmKeywords.Text = result.ToString();
            }
            if (dict.TryGetValue(XmlTags.INCIDENT_NUMBER_TXT, out result))
            {
                isEmpty = false;
                alarmKeywords.IncidentNumber = result.ToString();
            }

            // Returns null when none of the four keys exists, so callers can tell missing keywords
            // from empty ones.
            return isEmpty ? null : alarmKeywords;
        }


        
        /// <summary>
        /// Write this object's contents as an serialized IBosMon-object to the given writer.
        /// </summary>
        /// <param name="writer">Serialization writer</param>
        /// <param name="additionalInfo">Additional writer info</param>
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {

            writer.Begin();

            // Empty values are left out, so FromDictionary on the written data finds no key for
            // them and they read back as empty.
            if (KeyShort.Length > 0)
                writer.Write(XmlTags.SHORT_KEYWORDS_TXT, KeyShort);
            if (KeyLong.Length > 0)
                writer.Write(XmlTags.FULL_KEYWORDS_TXT, KeyLong);
            if (Text.Length > 0)
                writer.Write(XmlTags.ALARMTEXT_TXT, Text);
            if (IncidentNumber.Length > 0)
                writer.Write(XmlTags.INCIDENT_NUMBER_TXT, IncidentNumber);

            writer.End();
        }

        

        /// <summary>
        /// Current Keyword Parser expects:
        /// <keywords short="K1" full="K2" text="Txt" inci="Inci" />
        /// </summary>
        /// <param name="additionalInfo"></param>
        /// <returns>Name of XML element</returns>
        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // Same text as XmlTags.KEYWORDS_TXT.
            return "keywords";
        }

    }
}
