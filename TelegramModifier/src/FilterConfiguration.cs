using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TelegramFilter.Filter;
using BosMon.Prefs;
using BosMon.Data.Telegrams;

/// <summary>
/// This class contains the telegram transformation rule.
/// </summary>
internal sealed class FilterConfiguration :
    IBosMonConfigurationTemplate {

    /// <summary>
    /// Where the replacement rules come from
    /// </summary>
    public enum ReplacementSource {
        /// <summary>
        /// Stored as an integer; values outside this range are read back as Text.
        /// </summary>
        File = 0,
        Text = 1
    }

    // Configuration keys
    private static readonly string STOP_ON_FIRST_CHANGE = TextResources.GetText(-1281527331);
    private static readonly string IS_REGEX_ENABLED = TextResources.GetText(-1281527496);
    private static readonly string REGEX_IGNORE_CASE = TextResources.GetText(-1281527541);
    private static readonly string CONFIG_REGEX_FILE = TextResources.GetText(-1281527528);
    private static readonly string FILTER_TYPE = TextResources.GetText(-1281527437);
    private static readonly string FILTER_ENABLED = TextResources.GetText(-1281527477);
    private static readonly string MATCH_TO = TextResources.GetText(-1281527457);
    private static readonly string MATCH_FROM = TextResources.GetText(-1281527632);
    private static readonly string FILTER_LIST_SECTION = TextResources.GetText(-1281527675);

    /// <summary>
    /// The filter list
    /// </summary>
    private FilterList FilterList;

    /// <summary>
    /// The storage for this filter
    /// </summary>
    private IBosMonConfigurationStorage Storage;

    // Path to regex configuration file
    private string RegexFilterFile = string.Empty;

    // Whether the rules are regular expressions
    private bool IsRegexEnabled = true;

    // Whether this modifier is active
    private bool Enabled = true;

    // Whether matching ignores case
    private bool IgnoreCase = true;

    // From and to values
    private string MatchFrom = string.Empty, MatchTo = string.Empty;

    // Where the rules are taken from
    private ReplacementSource SourceKind = ReplacementSource.Text;

    // The compiled replacement rules
    private List<ReplacementRule> RegexModifiers = new List<ReplacementRule>();

    // Whether to stop after the first rule that changes the text
    private bool StopOnFirstChange = true;

    /// <summary>
    /// Initializes this application
    /// </summary>
    /// <param name="storage">the storage where to read and save the settings</param>
    public FilterConfiguration(IBosMonConfigurationStorage storage) {

        if (storage == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.Storage = storage;
        // Initialize reads every setting before Reload compiles the rules. A failing Reload is
        // only reported through ProtocolMessage, so the object is still created with no rules or a
        // partial set.
        Initialize();

        try {
            Reload();
        } catch (Exception e) {
            BosMon.Instance.Host.ProtocolMessage(e.Message);
        }
    }

    /// <summary>
    /// Initializes a modifier reading its rules from the given file
    /// </summary>
    /// <param name="regexFile">the rules file</param>
    /// <param name="useRegex">true if the rules are regular expressions</param>
    public FilterConfiguration(string regexFile, bool useRegex) {
        // This instance has no storage, so its settings are not persisted until SetStorage is
        // given one.
        FilterList = new FilterList();

        if (regexFile == null)
            regexFile = string.Empty;
        SourceKind = ReplacementSource.File;
        this.RegexFilterFile = regexFile;

        this.IsRegexEnabled = useRegex;

        try {
            Reload();
        } catch (Exception e) {
            BosMon.Instance.Host.ProtocolMessage(e.Message);
        }
    }

    /// <summary>
    /// Initializes a modifier with a single rule
    /// </summary>
    /// <param name="from">the searched pattern</param>
    /// <param name="to">the replacement</param>
    /// <param name="useRegex">true if the pattern is a regular expression</param>
    public FilterConfiguration(string from, string to, bool useRegex) {

        FilterList = new FilterList();

        if (from == null)
            from = string.Empty;
        if (to == null)
            to = string.Empty;

        SourceKind = ReplacementSource.Text;
        this.MatchFrom = from;
        this.MatchTo = to;
        this.IsRegexEnabled = useRegex;

        try {
            Reload();
        } catch (Exception e) {
            BosMon.Instance.Host.ProtocolMessage(e.Message);
        }
    }

    /// <summary>
    /// Creates a copy of the given object
    /// </summary>
    /// <param name="m">the object to copy</param>
    public FilterConfiguration(FilterConfiguration m) {

        // The filter list is cloned, so filter edits on the copy leave the original alone. The
        // storage reference is shared.
        this.MatchFrom = m.MatchFrom;
        this.RegexFilterFile = m.RegexFilterFile;
        this.FilterList = (FilterList)m.FilterList.Clone();
        this.IsRegexEnabled = m.IsRegexEnabled;
        this.Enabled = m.Enabled;
        this.IgnoreCase = m.IgnoreCase;
        this.MatchTo = m.MatchTo;
        this.Storage = m.Storage;
        this.SourceKind = m.SourceKind;
        this.RegexModifiers = new List<ReplacementRule>(m.RegexModifiers);
        this.StopOnFirstChange = m.StopOnFirstChange;
    }

    /// <summary>
    /// Initializes this application with default filter
    /// </summary>
    public FilterConfiguration() {
        this.FilterList = new FilterList();
    }

    /// <summary>
    /// Gets the storage where this object reads and stores its configuration data
    /// </summary>
    /// <returns>the configuration storage where this object reads and stores its configuration data</returns>
    public IBosMonConfigurationStorage GetStorage() {
        return Storage;
    }

    /// <summary>
    /// Sets the configuration storage. All the current settings will be
    /// automatically written to the given storage
    /// </summary>
    /// <param name="storage">the configuration storage where to read and write settings</param>
    public void SetStorage(IBosMonConfigurationStorage storage) {
        // A non-null storage receives all current settings at once. Passing null detaches without
        // writing anything.
        this.Storage = storage;
        if (Storage != null)
            Save();
    }

    /// <summary>
    /// Tells if the rule loop stops after the first change of the text
    /// </summary>
    /// <returns>true if the loop stops after the first change, false if not</returns>
    public bool GetStopOnFirstChange() {
        return StopOnFirstChange;
    }

    /// <summary>
    /// Sets if the rule loop stops after the first change of the text
    /// </summary>
    /// <param name="stop">true to stop after the first change, false to apply all rules</param>
    public void SetStopOnFirstChange(bool stop) {
        this.StopOnFirstChange = stop;
        SaveVariable(STOP_ON_FIRST_CHANGE, stop);
    }

    /// <summary>
    /// Tells whether this filter is using regex
    /// </summary>
    /// <returns>true if using regex, false if not</returns>
    public bool GetUseRegex() {
        return IsRegexEnabled;
    }

    /// <summary>
    /// Sets if this maker is regex or text filter
    /// </summary>
    /// <param name="regexEnabled">true to filter with regex, false to filter with text</param>
    public void SetUseRegex(bool regexEnabled) {
        this.IsRegexEnabled = regexEnabled;
        // Text mode needs no reload, as it matches the raw pattern. Rules compiled in text mode
        // match their pattern literally in regex mode until the next Reload.
        SaveVariable(IS_REGEX_ENABLED, regexEnabled);
    }

    /// <summary>
    /// Gets if matching ignores case
    /// </summary>
    /// <returns>true if matching ignores case, false if not</returns>
    public bool GetIgnoreCase() {
        return IgnoreCase;
    }

    /// <summary>
    /// Sets if matching ignores case
    /// </summary>
    /// <param name="regexIgnoreCase">true if matching ignores case, false if not</param>
    public void SetIgnoreCase(bool regexIgnoreCase) {
        this.IgnoreCase = regexIgnoreCase;
        // Text mode reads this on every telegram, but compiled regexes keep the case option they
        // were built with until the next Reload.
        SaveVariable(REGEX_IGNORE_CASE, regexIgnoreCase);
    }

    /// <summary>
    /// Gets the path to the file containing the replacement rules
    /// </summary>
    /// <returns>the path to the rules file</returns>
    public string GetFilePath() {
        return RegexFilterFile;
    }

    /// <summary>
    /// Sets the path to the file containing the replacement rules
    /// </summary>
    /// <param name="regexFilterFile">the path to the configuration file</param>
    public void SetFilePath(string regexFilterFile) {
        this.RegexFilterFile = regexFilterFile;
        SaveVariable(CONFIG_REGEX_FILE, regexFilterFile);
        // The rules are reloaded only when they come from the file. Reload may throw, for example
        // when the file is missing, after the new path has been saved.
        if (SourceKind == ReplacementSource.File)
            Reload();
    }

    /// <summary>
    /// Gets where the rules are taken from
    /// </summary>
    /// <returns>rules file or single rule</returns>
    public ReplacementSource GetSourceKind() {
        return SourceKind;
    }

    /// <summary>
    /// Sets where the rules are taken from and reloads the rule set
    /// </summary>
    /// <param name="type">rules file or single rule</param>
    public void SetSourceKind(ReplacementSource type) {
        SourceKind = type;
        SaveVariable(FILTER_TYPE, (int)type);
        // The kind is saved before Reload, so it is kept even if loading the rules then throws.
        Reload();
    }

    /// <summary>
    /// Gets if this modifier is active
    /// </summary>
    /// <returns>true if active, false if not</returns>
    public bool GetEnabled() {
        return Enabled;
    }

    /// <summary>
    /// Sets if this modifier is active
    /// </summary>
    /// <param name="enabled">true to activate, false to deactivate</param>
    public void SetEnabled(bool enabled) {
        this.Enabled = enabled;
        SaveVariable(FILTER_ENABLED, enabled);
    }

    /// <summary>
    /// Gets the replacement of the single rule
    /// </summary>
    /// <returns>the replacement text</returns>
    public string GetReplacement() {
        return MatchTo;
    }

    /// <summary>
    /// Sets the replacement of the single rule
    /// </summary>
    /// <param name="matchTo">the text to replace</param>
    public void SetReplacement(string matchTo) {
        this.MatchTo = matchTo;
        SaveVariable(MATCH_TO, matchTo);
        if (SourceKind == ReplacementSource.Text)
            Reload();
    }

    /// <summary>
    /// Gets the filter list containing any telegram filters affecting on this
    /// telegram modifier
    /// </summary>
    /// <returns>the telegram filter list</returns>
    public FilterList GetFilterList() {
        return FilterList;
    }

    /// <summary>
    /// Gets the searched pattern of the single rule
    /// </summary>
    /// <returns>the searched pattern</returns>
    public string GetPattern() {
        return MatchFrom;
    }

    /// <summary>
    /// Sets the searched pattern of the single rule
    /// </summary>
    /// <param name="matchFrom">the new pattern</param>
    public void SetPattern(string matchFrom) {
        this.MatchFrom = matchFrom;
        SaveVariable(MATCH_FROM, matchFrom);
        // The rules are rebuilt only in single-rule mode. An invalid pattern makes Reload throw
        // after the value has been saved.
        if (SourceKind == ReplacementSource.Text)
            Reload();
    }

    /// <summary>
    /// Initializes this object from its configuration storage
    /// </summary>
    private void Initialize() {

        // Applying the template first gives every key its default, so the reads below find a value
        // even in a new section.
        Storage.ApplyTemplate(this);

        // And read variables from the file
        IsRegexEnabled = Storage.ReadBoolean(IS_REGEX_ENABLED);
        RegexFilterFile = Storage.ReadString(CONFIG_REGEX_FILE);
        Enabled = Storage.ReadBoolean(FILTER_ENABLED);
        MatchFrom = Storage.ReadString(MATCH_FROM);
        MatchTo = Storage.ReadString(MATCH_TO);
        FilterList = new FilterList(Storage.GetSection(FILTER_LIST_SECTION));
        StopOnFirstChange = Storage.ReadBoolean(STOP_ON_FIRST_CHANGE);
        IgnoreCase = Storage.ReadBoolean(REGEX_IGNORE_CASE);

        // Filter type
        int type = Storage.ReadInteger(FILTER_TYPE);
        // An out-of-range stored value falls back to Text instead of failing.
        if (type < (int)ReplacementSource.File || type > (int)ReplacementSource.Text)
            SourceKind = ReplacementSource.Text;
        else
            SourceKind = (ReplacementSource)type;
    }

    /// <summary>
    /// Saves all settings to the configuration storage
    /// </summary>
    private void Save() {

        // Save variables back to the file
        Storage.Write(IS_REGEX_ENABLED, IsRegexEnabled);
        Storage.Write(CONFIG_REGEX_FILE, RegexFilterFile);
        Storage.Write(FILTER_TYPE, (int)SourceKind);
        Storage.Write(FILTER_ENABLED, Enabled);
        Storage.Write(MATCH_FROM, MatchFrom);
        Storage.Write(MATCH_TO, MatchTo);
        Storage.Write(STOP_ON_FIRST_CHANGE, StopOnFirstChange);
        Storage.Write(REGEX_IGNORE_CASE, IgnoreCase);

        // make sure the filter list section exists
        if (!Storage.SectionExists(FILTER_LIST_SECTION))
            Storage.AddSection(FILTER_LIST_SECTION);
        // The filter list section is created if needed and handed to the filter list, so its
        // filters are stored under this modifier's section.
        FilterList.Storage = Storage.GetSection(FILTER_LIST_SECTION);

    }

    /// <summary>
    /// Saves the given variable
    /// </summary>
    /// <param name="var">variable name</param>
    /// <param name="value">the value</param>
    private void SaveVariable(string var, string value) {
        BosMonConfigurationTools.WriteIfNotNull(Storage, var, value);
    }

    /// <summary>
    /// Saves the given variable
    /// </summary>
    /// <param name="var">variable name</param>
    /// <param name="value">the value</param>
    private void SaveVariable(string var, int value) {
        BosMonConfigurationTools.WriteIfNotNull(Storage, var, value);
    }

    /// <summary>
    /// Saves the given variable
    /// </summary>
    /// <param name="var">variable name</param>
    /// <param name="value">the value</param>
    private void SaveVariable(string var, bool value) {
        BosMonConfigurationTools.WriteIfNotNull(Storage, var, value);
    }

    /// <summary>
    /// Provides the Find and Replace method for strings.
    /// </summary>
    /// <param name="original">the string to be modified</param>
    /// <param name="pattern">the text to search for within the string</param>
    /// <param name="replacement">the replacement value</param>
    /// <param name="comparisonType">
    /// the string comparison of pattern with the searched string
    /// </param>
    /// <returns>the modified string</returns>
    private static string Replace(string original, string pattern, string replacement,
        StringComparison comparisonType) {
        return Replace(original, pattern, replacement, comparisonType, -1);
    }

    /// <summary>
    /// Provides the Find and Replace method for strings.
    /// </summary>
    /// <param name="original">the string to be modified</param>
    /// <param name="pattern">the text to search for within the string</param>
    /// <param name="replacement">the replacement value</param>
    /// <param name="comparisonType">
    /// the string comparison of pattern with the searched string
    /// </param>
    /// <param name="capacity">the capacity of the temporary string builder</param>
    /// <returns>the modified string</returns>
    private static string Replace(string original, string pattern, string replacement,
        StringComparison comparisonType, int capacity) {

        if (original == null)
            return null;

        // An empty pattern would match at index 0 again and again without advancing, so the text
        // is returned unchanged.
        if (string.IsNullOrEmpty(pattern))
            return original;

        int idxLast = 0;
        int lenPattern = pattern.Length;
        int idxNext = original.IndexOf(pattern, comparisonType);
        // Unless a capacity is given, the builder starts at the input length, capped at 4096.
        System.Text.StringBuilder result = new System.Text.StringBuilder(
            (capacity < 0) ? Math.Min(4096, original.Length) : capacity);

        while (idxNext >= 0) {
            result.Append(original, idxLast, idxNext - idxLast);
            result.Append(replacement);

            // The search resumes after the match, so matches never overlap and inserted text is
            // never searched again. Example: 'aaa' with pattern 'aa' and replacement 'X' gives
            // 'Xa'.
            idxLast = idxNext + lenPattern;
            idxNext = original.IndexOf(pattern, idxLast, comparisonType);
        }
        result.Append(original, idxLast, original.Length - idxLast);

        return result.ToString();
    }

    /// <summary>
    /// Modifies the given body using this filter
    /// </summary>
    /// <param name="body">the body to modify</param>
    /// <returns>modified body</returns>
    private string Modify(string body) {
        string value = body;
        // The hash of the original body is taken once. With StopOnFirstChange the loop ends after
        // the first rule whose output hashes differently from it, so later rules are skipped. A
        // change counts only when this 32-bit hash differs.
        int hashCode = BosMon.Utils.Hashcode.GetStableHashCode32(body);

        if (IsRegexEnabled) {
            // Replacements use Regex.Replace substitution syntax, so $1 or ${name} insert groups
            // and $$ gives a literal dollar sign.
            foreach (ReplacementRule r in RegexModifiers) {

                // Replace the value using regex
                value = r.Regex.Replace(value, r.Replacement);

                // If we have a checksum change and we should break it
                // here then we stop the filter loop and return
                // the current value
                if (StopOnFirstChange &&
                    BosMon.Utils.Hashcode.GetStableHashCode32(value) != hashCode)
                    break;
            }
        } else {
            // Text mode matches ordinally and inserts the replacement literally; regex characters
            // count as plain text.
            StringComparison c = IgnoreCase ?
                StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            foreach (ReplacementRule r in RegexModifiers) {
                value = Replace(value, r.Pattern, r.Replacement, c);

                // If we have a checksum change and we should break it
                // here then we stop the filter loop and return
                // the current value
                if (StopOnFirstChange &&
                    BosMon.Utils.Hashcode.GetStableHashCode32(value) != hashCode)
                    break;
            }
        }

        return value;
    }

    /// <summary>
    /// Loads the replacement rules from file or from the single rule
    /// </summary>
    private void Reload() {

        RegexOptions regexOptions = IgnoreCase ?
            RegexOptions.IgnoreCase : RegexOptions.None;

        // Clearing comes first, so a failed load leaves either no rules or only those added before
        // the failing record.
        RegexModifiers.Clear();
        if (SourceKind == ReplacementSource.File) {
            if (System.IO.File.Exists(RegexFilterFile)) {
                try {
                    // The file is read as UTF-8, one rule per CSV record, with the pattern first
                    // and the replacement second.
                    using (BosMon.Utils.CSVReader filterData = new BosMon.Utils.CSVReader(
                        new System.IO.StreamReader(RegexFilterFile, Encoding.GetEncoding("UTF-8")))) {

                        List<string> columns;
                        int c = 0;

                        while ((columns = filterData.ReadRow()) != null) {
                            c++;
                            try {
                                // Records with any other number of columns are skipped silently
                                // but still counted, so c is the 1-based record number reported
                                // for a bad pattern.
                                if (columns.Count == 2) {
                                    // Compile the replacement rule
                                    ReplacementRule regexModifier = new ReplacementRule(
                                        columns[0],
                                        columns[1], regexOptions, IsRegexEnabled);

                                    RegexModifiers.Add(regexModifier);
                                }
                            } catch (Exception ex) {
                                // The outer handler wraps this once more, so the final message
                                // names the file and then this record's error.
                                throw new BosMon.Exceptions.BosMonFormatException(
                                    "Syntax error regex: " + c +
                                    ". Error: " + ex.Message);
                            }
                        }
                    }
                } catch (Exception ex) {
                    throw new BosMon.Exceptions.BosMonFormatException(
                        TextResources.GetText(-1281527559) + RegexFilterFile +
                        TextResources.GetText(-1281527759) + ex.Message);
                }
            } else {
                throw new BosMon.Exceptions.BosMonIOException(
                    "Configuration file " + RegexFilterFile +
                    " not found. Please check path from " +
                    "Regex filter maintainance dialog.");
            }
        } else {
            try {
                // In text mode the pattern is compiled escaped, so regex characters such as an
                // unmatched '(' are plain text. In regex mode an empty pattern matches at every
                // position: 'ab' with replacement '-' becomes '-a-b-'.
                ReplacementRule regexModifier = new ReplacementRule(
                    MatchFrom, MatchTo, regexOptions, IsRegexEnabled);

                RegexModifiers.Add(regexModifier);
            } catch (Exception ex) {
                throw new BosMon.Exceptions.BosMonFormatException(
                    "Syntax error. " +
                    "Error: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Returns a copy of this object
    /// </summary>
    /// <returns>copy of this object</returns>
    public FilterConfiguration Clone() {
        return new FilterConfiguration(this);
    }

    /// <summary>
    /// Modifies the given text using this filter
    /// </summary>
    /// <param name="body">the text to modify</param>
    /// <returns>modified text</returns>
    public string Apply(string body) {
        return Modify(body);
    }

    /// <summary>
    /// Transforms the message text of POCSAG and FMS telegrams.
    /// </summary>
    /// <param name="telegram">the telegram to be filtered and transformed</param>
    public void OnTelegram(ITelegram telegram) {

        if (Enabled) {
            // Telegrams of any other type are left untouched.
            if (telegram.Type == 3) {

                // POCSAG telegram
                PocsagTelegram t = telegram as PocsagTelegram;

                if (t == null)
                    return;

                // Do not modify telegrams rejected by the filter list
                if (FilterList != null && FilterList.Count > 0) {
                    // A null or empty filter list lets every telegram through. Otherwise only
                    // T_TRUE, T_DEFAULT and T_NOT_SETTED allow the change.
                    TelegramFilter.Filter.FilterList.MATCH m = FilterList.Matching(telegram);
                    if (m != TelegramFilter.Filter.FilterList.MATCH.T_TRUE &&
                        m != TelegramFilter.Filter.FilterList.MATCH.T_DEFAULT &&
                        m != TelegramFilter.Filter.FilterList.MATCH.T_NOT_SETTED)
                        return;
                }

                // The message is changed in place, so modifiers later in the list see this result.
                t.Message = Modify(t.Message);
            } else if (telegram.Type == 2) {

                // Only filter FMS messages which contains textual message field
                if ((telegram.Flags & 2u) == 0)
                    return;

                FmsTelegram t;

                if ((t = telegram as FmsTelegram) == null)
                    return;

                // Do not modify telegrams rejected by the filter list
                if (FilterList != null && FilterList.Count > 0) {
                    TelegramFilter.Filter.FilterList.MATCH m = FilterList.Matching(telegram);
                    if (m != TelegramFilter.Filter.FilterList.MATCH.T_TRUE &&
                        m != TelegramFilter.Filter.FilterList.MATCH.T_DEFAULT &&
                        m != TelegramFilter.Filter.FilterList.MATCH.T_NOT_SETTED)
                        return;
                }

                t.Message = Modify(t.Message);
            }
        }
    }

    /// <summary>
    /// Returns a short description of this filter
    /// </summary>
    /// <returns>the description</returns>
    public override string ToString() {
        if (SourceKind == ReplacementSource.File)
            return "Filter file " + RegexFilterFile;
        else {
            if (string.IsNullOrEmpty(MatchFrom) && string.IsNullOrEmpty(MatchTo))
                return "Empty filter";
            else
                return MatchFrom + " -> " + MatchTo;
        }
    }

    #region IBosMonConfigurationTemplate Members

    /// <summary>
    /// Returns all boolean config variables and default values for the application
    /// </summary>
    public TKeyVal<bool>[] BoolVariables {
        get {
            // These defaults match the field initializers, so a fresh section and the
            // parameterless constructor agree.
            return new TKeyVal<bool>[] {
                new TKeyVal<bool>(FILTER_ENABLED, true),
                new TKeyVal<bool>(STOP_ON_FIRST_CHANGE, true),
                new TKeyVal<bool>(IS_REGEX_ENABLED, true),
                new TKeyVal<bool>(REGEX_IGNORE_CASE, true)
            };
        }
    }

    /// <summary>
    /// Returns all integer config variables and default values for the application
    /// </summary>
    public TKeyVal<int>[] IntVariables {
        get {
            return new TKeyVal<int>[] {
                new TKeyVal<int>(FILTER_TYPE, (int) ReplacementSource.Text)
            };
        }
    }

    /// <summary>
    /// Returns all long config variables and default values for the application
    /// </summary>
    public TKeyVal<long>[] LongVariables {
        get { return null; }
    }

    /// <summary>
    /// Returns all string config variables and default values for the application
    /// </summary>
    public TKeyVal<string>[] StringVariables {
        get {
            return new TKeyVal<string>[] {
                new TKeyVal<string>(MATCH_FROM, string.Empty),
                new TKeyVal<string>(MATCH_TO, string.Empty),
                new TKeyVal<string>(CONFIG_REGEX_FILE, string.Empty)
            };
        }
    }
    /// <summary>
    /// Returns all sections for the application
    /// </summary>
    public TKeyVal<bool>[] Sections {
        get {
            return new TKeyVal<bool>[] {
                new TKeyVal<bool>(FILTER_LIST_SECTION, true)
            };
        }
    }

    #endregion

    /// <summary>
    /// Represents one replacement rule
    /// </summary>
    private sealed class ReplacementRule {

        // The searched text
        public string Pattern;

        // The regex compiled from the searched text
        public Regex Regex;

        // The value which the searched text will be replaced with
        public string Replacement;

        /// <summary>
        /// Constructs an instance of the class
        /// </summary>
        /// <param name="readFrom">the searched text</param>
        /// <param name="replaceTo">the value to which the searched text will be replaced</param>
        /// <param name="options">the regex options for parsing regex-patterns</param>
        /// <param name="useRegex">true if the searched text is a regex, false if it is plain text</param>
        public ReplacementRule(string readFrom, string replaceTo, RegexOptions options, bool useRegex) {
            // This throws an exception if the given regex is not formatted properly
            this.Pattern = readFrom;
            // The raw pattern is kept for text mode, which compiles it escaped. The Regex
            // constructor throws ArgumentException on invalid syntax, which Reload turns into a
            // format error.
            this.Regex = new Regex(useRegex ? readFrom : Regex.Escape(readFrom), options);
            this.Replacement = replaceTo;
        }
    }
} /* FilterConfiguration */
