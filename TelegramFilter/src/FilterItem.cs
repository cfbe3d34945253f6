using System;
using System.Collections.Generic;
using System.Linq;
using BosMon.Prefs;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using System.Text.RegularExpressions;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Basisklasse für alle FilterItems, die alle gemeinsamen Konfigurationsparameter enthält
    /// und teilweise bereits implementiert. Abgeleitete Klassen müssen noch eine IsMatching Funktion
    /// für eine ITekegram Nachricht implementieren
    /// </summary>
    public abstract class FilterItem : BosMonConfiguration,ICloneable
    {
        protected const string CFG_SHOW = "show";
        protected const string CFG_LOCATION = "location";
        protected const string CFG_ADDRESS = "address";
        protected const string CFG_DESCRIPTION = "description";
        protected const string CFG_SHORTDESCRIPTION = "shortdescription";
        protected const string CFG_TYPE = "type";

        protected int m_sourceId = 0;
        protected string m_address = "*";
        protected string m_location = "*";
        protected string m_description = "*";
        protected string m_shortDescription = "*";
        protected bool m_show = false;

        /// <summary>
        /// Eigenschaft, in der vom Aufrufer beliebig daten hinterlegt werden können.
        /// </summary>
        protected object m_tag = null;

        //------------------------------------------------------------------------
        /// <summary>
        /// prüft ob ein Telegram auf den Filer passt
        /// </summary>
        /// <param name="telegram">zu prüfendes Telegram</param>
        /// <returns>false, wenn das Telegram nicht matched</returns>
        public abstract bool IsMatching(ITelegram telegram);

        /// <summary>
        /// Erzeugt aus dem FilterItem eine Base64 String, der sich mit FilterItem.Create() 
        /// wieder in ein FilterItem zurück verwandeln lässt. Kann z.b. zur Serialisierung verwendet
        /// werden
        /// </summary>
        /// <returns>Base64 Serialisierung des FilterItems</returns>
        public abstract string ToSerializedString();

        /// <summary>
        /// Erstells eine neue Kopie von diesem FilterItem
        /// </summary>
        /// <returns>Kopie des FilterItems</returns>
        public abstract object Clone();

        //------------------------------------------------------------------------
        /// <summary>
        /// interner Konstruktor mit Standardparamtern. Ableitende Filter müssen ihrem Basisfilter
        /// wenigstens diese Parameter übergeben
        /// </summary>
        /// <param name="show">true = wenn das Filterelement auf shown gestellt ist</param>
        /// <param name="number">Adresse, auf die der Filter passen soll</param>
        /// <param name="location">Standort, auf den der Filter passen soll</param>
        /// <param name="shortDescription">Die Kanalbeschreibung auf die der Filter passen soll</param>
        /// <param name="description">Beschreibt das Telegram</param>
        protected FilterItem(bool show, string number, string location, string shortDescription, string description)
        {
            // The flag goes straight into the field, so the constructor does not call the Negated
            // setter. The strings go through the properties so that null and empty become "*".
            m_show = show;
            Address = number;
            Location = location;
            Description = description;
            ShortDescription = shortDescription;
        }

        /// <summary>
        /// Zerlegt eine durch ';' getrennte Zeichenfolge. Mit '\' maskierte ';' trennen nicht.
        /// </summary>
        /// <param name="from">zu zerlegende Zeichenfolge</param>
        /// <returns>die einzelnen Teile</returns>
        protected virtual string[] Split(string from)
        {
            int lastStart = 0;
            bool wasBackslash = false;
            List<string> ret = new List<string>();

            for(int i=0;i<from.Length;i++)
            {
                if (from[i] == '\\')
                    wasBackslash = !wasBackslash;
                else
                    wasBackslash = false;

                if (from[i] == ';' && !wasBackslash)
                {
                    string s = from.Substring(lastStart, i - lastStart);
                    // Only "\;" is unescaped; double backslashes stay doubled in the returned
                    // part.
                    s = s.Replace(@"\;", ";");
                    ret.Add(s);
                    lastStart = i+1;
                }
            }

            // A trailing ';' adds no empty final part, but ";;" in the middle adds an empty part.
            // An empty input gives an empty array.
            if (lastStart < from.Length)
            {
                string s = from.Substring(lastStart);
                s = s.Replace(@"\;", ";");
                ret.Add(s);
            }

            return ret.ToArray();
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Wandelt den FilterEintrag in eine textuelle anzeige um
        /// </summary>
        /// <returns>FilterText</returns>
        public override string ToString()
        {
            // The display text is the address pattern only. It is "*" when no address is set.
            if (m_address == null)
                return string.Empty;
            return m_address.ToString();
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// zweit wird die erste Zeichenfolge mit der zweiten unter beachtung
        /// von joker '*' Zeichen gematched. Rückgabewert true wenn gematched
        /// false wenn nicht
        /// </summary>
        /// <param name="c1">erste Zeichenfolge</param>
        /// <param name="c2">zweite Zeichenfolge</param>
        /// <returns>Vergleichsergebniss</returns>
        protected bool IsCharMatching(char c1, char c2)
        {
            // A '*' on either side matches any character, and the comparison ignores case.
            if (c1 == '*')
                return true;
            if (c2 == '*')
                return true;

            return char.ToUpper(c1) == char.ToUpper(c2);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Interne Funktion --
        /// Prüft ob die übergeben SourceId in den Filter passt. 0 bedeutet immer wahr
        /// </summary>
        /// <param name="sourceId">Die zu prüfende SourceId</param>
        /// <returns>true wenn matched. false wenn nicht matched.</returns>
        protected bool IsSourceIdMatching(int sourceId)
        {
            // A source id of 0 on the filter accepts every source.
            if (m_sourceId == 0)
                return true;
            if (m_sourceId == sourceId)
                return true;
            return false;
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft eine übergebene Regex gegen eine Zeichenfolge und gibt true bzw. false zurück
        /// wenn es einen match gab oder nicht
        /// </summary>
        /// <param name="reg">Vodefinierter Regex Ausdruck</param>
        /// <param name="s">zu prüfender String</param>
        /// <returns>true wenn String auf RegEx passt ansonsten false</returns>
        protected bool IsRegexMatching(string reg, string s)
        {
            // A lone "*" is never compiled, because as a regex it would throw and the catch would
            // turn it into a non-match.
            if (reg.Length == 1 && reg[0]=='*')
                return true;

            // The pattern is compiled on every call. An invalid pattern, or a null subject, counts
            // as no match instead of throwing.
            try
            {
                Regex r = new Regex(reg, RegexOptions.IgnoreCase);
                return r.Match(s).Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft eine übergebene Regex gegen eine Zeichenfolge und gibt true bzw. false zurück
        /// wenn es einen match gab oder nicht
        /// </summary>
        /// <param name="reg">Vodefinierter Regex Ausdruck</param>
        /// <param name="s">zu prüfender String</param>
        /// <returns>true wenn String auf RegEx passt ansonsten false</returns>
        protected bool IsRegexMatching(Regex reg, string s)
        {
            // Same "*" shortcut as the string overload, applied to the pattern text of an already
            // built Regex.
            string ss = reg.ToString();
            if (ss.Length == 1)
                if (ss[0] == '*')
                    return true;

            try
            {
                return reg.Match(s).Success;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Interne Funktion -- 
        /// Prüft ob die übergebene Rufnummer auf die OrignalId des Rufnummernteils passt
        /// </summary>
        /// <param name="number">Zu prüfende Rufnummer</param>
        /// <returns>true wenn matched ansonsten false</returns>
        protected bool IsAddressMatching(string number)
        {
            // "*" matches everything, including null. Any other value is used as a
            // case-insensitive regex that may match anywhere in the text, so "12" also matches
            // "3124".
            if (m_address == "*")
                return true;

            return IsRegexMatching(m_address, number);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob der übergebene Standort auf den Filter passt
        /// </summary>
        /// <param name="location">zu prüfender Standort</param>
        /// <returns>true wenn matched ansonsten false</returns>
        protected bool IsLocationMatching(string location)
        {
            if (m_location == "*")
                return true;

            return IsRegexMatching(m_location, location);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob die übergebene Beschreibung auf den Filter passt
        /// </summary>
        /// <param name="description">zu prüfende Beschreibung</param>
        /// <returns>true wenn matched ansonsten false</returns>
        protected bool IsDescriptionMatching(string description)
        {
            if (m_description == "*")
                return true;

            return IsRegexMatching(m_description, description);
        }

        protected bool IsShortDescriptionMathing(string shortDescription)
        {
            if (m_shortDescription == "*")
                return true;

            return IsRegexMatching(m_shortDescription, shortDescription);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Prüft ob Adresse und Beschreibung auf den Filter passen
        /// </summary>
        /// <param name="address">zu prüfende Adresse</param>
        /// <param name="description">zugehörige Beschreibung, darf null sein</param>
        /// <returns>true wenn matched ansonsten false</returns>
        public virtual bool IsMatching(string address, IDescription description)
        {
            // A null address is rejected here. Null description fields, by contrast, only fail a
            // regex filter and never throw.
            if (address == null)
                throw new BosMon.Exceptions.BosMonArgumentNullException();

            if (!IsAddressMatching(address)) 
                return false;

            // Without a description, every field is tested against an empty string, so a non-"*"
            // pattern matches only if it accepts "".
            if (description == null)
            {
                if (!IsLocationMatching(string.Empty))
                    return false;

                if (!IsDescriptionMatching(string.Empty))
                    return false;

                if (!IsShortDescriptionMathing(string.Empty))
                    return false;
            }
            else
            {
                // Descriptions without a location skip the location test entirely, so a location
                // pattern cannot exclude them.
                IDescriptionWithLocation wl = description as IDescriptionWithLocation;
                if (wl != null)
                    if (!IsLocationMatching(wl.Location))
                        return false;

                // Fields are checked in order and the first mismatch returns false.
                if (!IsDescriptionMatching(description.LongDescription))
                    return false;

                if (!IsShortDescriptionMathing(description.ShortDescription))
                    return false;
            }
            return true;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Gibt zurück, ob dieser Filter auf matches von den Telegrammen haben will
        /// true - wenn der Filter auf non-matches schauen will
        /// false - wenn der Filter auf matches schauen will
        /// </summary>
        public bool Negated
        {
            get { return !m_show; }
            // Negated is stored inverted in m_show. Assigning the value it already has does
            // nothing, and no write happens.
            set
            {
                // m_show == value means the current Negated value differs from the assigned one,
                // so the flag has to be flipped.
                if (m_show == value)
                {
                    m_show = !value;
                    WriteIfNotNull(CFG_SHOW, !value);
                }
            }
        }

        // Wird von Negated ersetzt
        [Obsolete("Bitte die Eigenschaft Negated benutzen")]
        public bool Show
        {
            get { return m_show; }
            set
            {
                if (m_show != value)
                {
                    m_show = value;
                    WriteIfNotNull(CFG_SHOW, value);
                }
            }
        }

        //------------------------------------------------------------------------

        /// <summary>
        /// Gibt Rufnummer wieder
        /// </summary>
        public string Address
        {
            get { return m_address; }
            set
            {
                if (m_address != value)
                {
                    // Null or empty becomes "*", so these fields are never empty after a set and
                    // an empty setting matches everything. Setting "" while the field is already
                    // "*" still writes "*" again.
                    m_address = string.IsNullOrEmpty(value) ? "*" : value;
                    WriteIfNotNull(CFG_ADDRESS, m_address);
                }
            }
        }

        /// <summary>
        /// Gibt den Standort wieder
        /// </summary>
        public string Location
        {
            get { return m_location; }
            set
            {
                if (m_location != value)
                {
                    m_location = string.IsNullOrEmpty(value) ? "*" : value;
                    WriteIfNotNull(CFG_LOCATION, m_location);
                }
            }
        }

        /// <summary>
        /// Gibt die Kanalbeschreibung wieder
        /// </summary>
        public string Description
        {
            get { return m_description; }
            set
            {
                if (m_description != value)
                {
                    m_description = string.IsNullOrEmpty(value) ? "*" : value;
                    WriteIfNotNull(CFG_DESCRIPTION, m_description);
                }
            }
        }

        /// <summary>
        /// Gibt die Station wieder
        /// </summary>
        public string ShortDescription
        {
            get { return m_shortDescription; }
            set
            {
                if (m_shortDescription != value)
                {
                    m_shortDescription = string.IsNullOrEmpty(value) ? "*" : value;
                    WriteIfNotNull(CFG_SHORTDESCRIPTION, m_shortDescription);
                }
            }
        }

        /// <summary>
        /// Beliebige Daten des Aufrufers
        /// </summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        /// <summary>
        /// Eigene Boolen Variablen lesen
        /// </summary>
        public override TKeyVal<bool>[] BoolVariables
        {
            // The default for "show" is true. A new stored item therefore reads back as not
            // negated, while a constructed one uses the passed flag.
            get { return Merge(base.BoolVariables, new TKeyVal<bool>(CFG_SHOW, true)); }
        }

        /// <summary>
        /// keine eigenen int variablen, daher Aufruf der Basisklasse
        /// </summary>
        public override TKeyVal<int>[] IntVariables
        {
            get { return base.IntVariables; }
        }

        /// <summary>
        /// keine long variablen, daher base aufruf
        /// </summary>
        public override TKeyVal<long>[] LongVariables
        {
            get { return base.LongVariables; }
        }
        
        /// <summary>
        /// String Variablen verwalten
        /// </summary>
        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // Stored defaults mirror the "*" defaults of the fields. The type entry defaults
                // to empty and is not read or written in this class.
                return Merge(base.StringVariables, 
                    new TKeyVal<string>(CFG_TYPE, string.Empty),
                    new TKeyVal<string>(CFG_LOCATION, "*"),
                    new TKeyVal<string>(CFG_ADDRESS, "*"),
                    new TKeyVal<string>(CFG_DESCRIPTION, "*"),
                    new TKeyVal<string>(CFG_SHORTDESCRIPTION, "*"));
            }
        }

        /// <summary>
        /// Konfiguration schreiben
        /// </summary>
        public override void WriteConfiguration()
        {
            // The base settings are written first, then this class's own keys, under the same
            // names that ReadConfiguration reads.
            base.WriteConfiguration();
            Storage.Write(CFG_SHOW, m_show);
            Storage.Write(CFG_ADDRESS, m_address);
            Storage.Write(CFG_LOCATION, m_location);
            Storage.Write(CFG_DESCRIPTION, m_description);
            Storage.Write(CFG_SHORTDESCRIPTION, m_shortDescription);
        }

        /// <summary>
        /// Konfiguration lesen
        /// </summary>
        public override void ReadConfiguration()
        {
            // The values are read straight into the fields, bypassing the null and empty to "*"
            // normalisation of the setters. Any value read here then decides the matching
            // directly.
            base.ReadConfiguration();
            m_show = Storage.ReadBoolean(CFG_SHOW);
            m_address = Storage.ReadString(CFG_ADDRESS);
            m_location = Storage.ReadString(CFG_LOCATION);
            m_description = Storage.ReadString(CFG_DESCRIPTION);
            m_shortDescription = Storage.ReadString(CFG_SHORTDESCRIPTION);
        }
        
    }
}
