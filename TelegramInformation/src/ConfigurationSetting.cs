/*
 * Holds one text-matching setting that works in one of three modes and turns incoming text into a
 * MatchResult of named strings. In Rules mode an ordered Rule array is compiled by BuildExpression
 * into a regular expression string; in Pattern mode a stored pattern is used directly; in Script
 * mode a ScriptRunner built from the template fills a dictionary instead. The mode, pattern, rules
 * and template setters, together with ReadConfiguration, keep the derived compiledExpression,
 * regex and scriptRunner fields in step with their inputs, and Match reads those derived fields.
 * Each stored value goes to configuration storage under a looked-up key, and ReadConfiguration and
 * WriteConfiguration use the same keys in both directions.
 */
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Builds on BosMonConfiguration, whose Storage, WriteIfNotNull and Merge members it uses, and adds
/// the matching state as private fields.
/// </summary>
internal sealed class ConfigurationSetting : BosMonConfiguration
{
    /// <summary>
    /// Rules is the zero value, so a new setting starts in Rules mode until SetMode or
    /// ReadConfiguration changes it; Builder shares that value, so switches and comparisons treat
    /// the two as one mode.
    /// </summary>
    public enum ConfigMode
    {
        Rules,
        Pattern,
        Script,
        Builder = Rules // the profile editor's name
    }

    /// <summary>
    /// One element of a Rules-mode definition: a kind plus a string whose meaning depends on the
    /// kind, such as the name for a field or the text for a literal. The static helpers convert
    /// kinds and modifiers to and from their looked-up names.
    /// </summary>
    public sealed class Rule
    {
        private ItemKind kind;

        private string value;

        /// <summary>
        /// Starts with an empty value rather than null, so SerializeRules and ToString can use the
        /// rule straight away.
        /// </summary>
        public Rule(ItemKind kind)
        {
            this.kind = kind;
            value = string.Empty;
        }

        public Rule(ItemKind kind, string value)
        {
            this.kind = kind;
            this.value = value;
        }

        /// <summary>
        /// Gives the label that SerializeRules writes; ParseKind compares against the same five
        /// lookups, so the two invert each other. A kind outside the five throws
        /// BosMonNotFoundException.
        /// </summary>
        public static string KindToLabel(ItemKind kind)
        {
            switch (kind)
            {
                case ItemKind.Start:
                    return StringLookup.GetString(-1907461308);
                case ItemKind.End:
                    return StringLookup.GetString(-1907461253);
                case ItemKind.Field:
                    return StringLookup.GetString(-1907461276);
                case ItemKind.Literal:
                    return StringLookup.GetString(-1907458928);
                case ItemKind.Wildcard:
                    return StringLookup.GetString(-1907472024);
                default:
                    throw new BosMonNotFoundException();
            }
        }

        /// <summary>
        /// Uses a separate set of looked-up texts from KindToLabel, and nothing here parses these
        /// back.
        /// </summary>
        public static string KindToSymbol(ItemKind kind)
        {
            switch (kind)
            {
                case ItemKind.Start:
                    return StringLookup.GetString(-1907468147);
                case ItemKind.End:
                    return StringLookup.GetString(-1907468125);
                case ItemKind.Field:
                    return StringLookup.GetString(-1907472639);
                case ItemKind.Literal:
                    return StringLookup.GetString(-1907458944);
                case ItemKind.Wildcard:
                    return StringLookup.GetString(-1907458896);
                default:
                    throw new BosMonNotFoundException();
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the labels KindToLabel returns. ParseRules
        /// relies on it, so a single stored rule with an unknown label makes the whole parse throw
        /// BosMonNotFoundException.
        /// </summary>
        public static ItemKind ParseKind(string label)
        {
            if (label == StringLookup.GetString(-1907461308))
            {
                return ItemKind.Start;
            }
            if (label == StringLookup.GetString(-1907461253))
            {
                return ItemKind.End;
            }
            if (label == StringLookup.GetString(-1907461276))
            {
                return ItemKind.Field;
            }
            if (label == StringLookup.GetString(-1907458928))
            {
                return ItemKind.Literal;
            }
            if (label == StringLookup.GetString(-1907472024))
            {
                return ItemKind.Wildcard;
            }
            throw new BosMonNotFoundException();
        }

        /// <summary>
        /// Maps each of the twelve modifiers to its own key text, using lookups distinct from
        /// ModifierToLongName; any other value throws.
        /// </summary>
        public static string ModifierToKeyName(Modifier modifier)
        {
            switch (modifier)
            {
                case Modifier.Delimiter:
                    return StringLookup.GetString(-1907458844);
                case Modifier.Prefix:
                    return StringLookup.GetString(-1907459037);
                case Modifier.Separator:
                    return StringLookup.GetString(-1907459045);
                case Modifier.Key:
                    return StringLookup.GetString(-1907459064);
                case Modifier.Value:
                    return StringLookup.GetString(-1907458883);
                case Modifier.Wrapper:
                    return StringLookup.GetString(-1907458899);
                case Modifier.Escape:
                    return StringLookup.GetString(-1907458851);
                case Modifier.Negation:
                    return StringLookup.GetString(-1907458832);
                case Modifier.Start:
                    return StringLookup.GetString(-1907459003);
                case Modifier.Finish:
                    return StringLookup.GetString(-1907458985);
                case Modifier.Anchor:
                    return StringLookup.GetString(-1907458951);
                case Modifier.Flags:
                    return StringLookup.GetString(-1907458966);
                default:
                    throw new BosMonNotFoundException();
            }
        }

        /// <summary>
        /// Returns the long name for each modifier, the same names that ParseModifier accepts.
        /// </summary>
        public static string ModifierToLongName(Modifier modifier)
        {
            switch (modifier)
            {
                case Modifier.Delimiter:
                    return StringLookup.GetString(-1907468287);
                case Modifier.Prefix:
                    return StringLookup.GetString(-1907468095);
                case Modifier.Separator:
                    return StringLookup.GetString(-1907468253);
                case Modifier.Key:
                    return StringLookup.GetString(-1907468206);
                case Modifier.Value:
                    return StringLookup.GetString(-1907468265);
                case Modifier.Wrapper:
                    return StringLookup.GetString(-1907468059);
                case Modifier.Escape:
                    return StringLookup.GetString(-1907468217);
                case Modifier.Negation:
                    return StringLookup.GetString(-1907468041);
                case Modifier.Start:
                    return StringLookup.GetString(-1907468077);
                case Modifier.Finish:
                    return StringLookup.GetString(-1907468185);
                case Modifier.Anchor:
                    return StringLookup.GetString(-1907468172);
                case Modifier.Flags:
                    return StringLookup.GetString(-1907468238);
                default:
                    throw new BosMonNotFoundException();
            }
        }

        /// <summary>
        /// Lower-cases the input, then compares it with the long-name lookups in turn and returns
        /// the first modifier that matches; text matching none throws BosMonNotFoundException. A
        /// null name throws from ToLower before any comparison.
        /// </summary>
        public static Modifier ParseModifier(string name)
        {
            string text = name.ToLower();
            if (text == StringLookup.GetString(-1907468287))
            {
                return Modifier.Delimiter;
            }
            if (text == StringLookup.GetString(-1907468095))
            {
                return Modifier.Prefix;
            }
            if (text == StringLookup.GetString(-1907468253))
            {
                return Modifier.Separator;
            }
            if (text == StringLookup.GetString(-1907468206))
            {
                return Modifier.Key;
            }
            if (text == StringLookup.GetString(-1907468265))
            {
                return Modifier.Value;
            }
            if (text == StringLookup.GetString(-1907468059))
            {
                return Modifier.Wrapper;
            }
            if (text == StringLookup.GetString(-1907468217))
            {
                return Modifier.Escape;
            }
            if (text == StringLookup.GetString(-1907468041))
            {
                return Modifier.Negation;
            }
            if (text == StringLookup.GetString(-1907468077))
            {
                return Modifier.Start;
            }
            if (text == StringLookup.GetString(-1907468185))
            {
                return Modifier.Finish;
            }
            if (text == StringLookup.GetString(-1907468172))
            {
                return Modifier.Anchor;
            }
            if (text == StringLookup.GetString(-1907468238))
            {
                return Modifier.Flags;
            }
            throw new BosMonNotFoundException();
        }

        public ItemKind GetKind()
        {
            return kind;
        }

        public void SetKind(ItemKind newKind)
        {
            kind = newKind;
        }

        public string GetValue()
        {
            return value;
        }

        public void SetValue(string newValue)
        {
            value = newValue;
        }

        /// <summary>
        /// Display text used by JoinRules. A field whose value equals one of the modifier long
        /// names gets that name's own looked-up text. Literals and non-empty wildcards embed the
        /// value between looked-up texts, while a null or empty wildcard gets a fixed text.
        /// </summary>
        public override string ToString()
        {
            switch (kind)
            {
                case ItemKind.Start:
                    return StringLookup.GetString(-1907458663);
                case ItemKind.End:
                    return StringLookup.GetString(-1907458674);
                case ItemKind.Field:
                    {
                        if (value == StringLookup.GetString(-1907468287))
                        {
                            return StringLookup.GetString(-1907458643);
                        }
                        if (value == StringLookup.GetString(-1907468095))
                        {
                            return StringLookup.GetString(-1907458594);
                        }
                        if (value == StringLookup.GetString(-1907468253))
                        {
                            return StringLookup.GetString(-1907458574);
                        }
                        if (value == StringLookup.GetString(-1907468206))
                        {
                            return StringLookup.GetString(-1907458592);
                        }
                        if (value == StringLookup.GetString(-1907468265))
                        {
                            return StringLookup.GetString(-1907458790);
                        }
                        if (value == StringLookup.GetString(-1907468059))
                        {
                            return StringLookup.GetString(-1907458627);
                        }
                        if (value == StringLookup.GetString(-1907468217))
                        {
                            return StringLookup.GetString(-1907458782);
                        }
                        if (value == StringLookup.GetString(-1907468041))
                        {
                            return StringLookup.GetString(-1907458722);
                        }
                        if (value == StringLookup.GetString(-1907468077))
                        {
                            return StringLookup.GetString(-1907458694);
                        }
                        if (value == StringLookup.GetString(-1907468185))
                        {
                            return StringLookup.GetString(-1907458801);
                        }
                        if (value == StringLookup.GetString(-1907468172))
                        {
                            return StringLookup.GetString(-1907467836);
                        }
                        if (value == StringLookup.GetString(-1907468238))
                        {
                            return StringLookup.GetString(-1907467785);
                        }

                        // Reached for any field name outside the twelve long names, including an
                        // empty one; this shared text does not include the value.
                        return StringLookup.GetString(-1907458413);
                    }
                case ItemKind.Literal:
                    return StringLookup.GetString(-1907458404) + value + StringLookup.GetString(-1907458383);
                case ItemKind.Wildcard:
                    // The single-argument constructor leaves the value empty and SetValue(null)
                    // leaves it null; both count as a wildcard without its own value.
                    if (value == null || value.Length == 0)
                    {
                        return StringLookup.GetString(-1907467968);
                    }

                    return StringLookup.GetString(-1907458375) + value + StringLookup.GetString(-1907458383);
                default:
                    // Reached only for an ItemKind outside the five cases; unlike KindToLabel,
                    // this returns text instead of throwing.
                    return StringLookup.GetString(-1907467942);
            }
        }
    }

    /// <summary>
    /// Carries the strings extracted from one matched text, one per named part, plus a success
    /// flag. Instances come from FromMatch, FromDictionary or Failed, and a failed result leaves
    /// every group null.
    /// </summary>
    public sealed class MatchResult
    {
        private string delimiterGroup;

        private string prefixGroup;

        private string separatorGroup;

        private string keyGroup;

        private string valueGroup;

        private string wrapperGroup;

        private string quantifierGroup;

        private string anchorGroup;

        private string flagsGroup;

        private string escapeGroup;

        private string negationGroup;

        private string startGroup;

        private string finishGroup;

        private string stepGroup;

        private string targetGroup;

        private string fallbackGroup;

        private bool success;

        public string GetDelimiterGroup()
        {
            return delimiterGroup;
        }

        public void SetDelimiterGroup(string value)
        {
            delimiterGroup = value;
        }

        public string GetPrefixGroup()
        {
            return prefixGroup;
        }

        public void SetPrefixGroup(string value)
        {
            prefixGroup = value;
        }

        public string GetSeparatorGroup()
        {
            return separatorGroup;
        }

        public void SetSeparatorGroup(string value)
        {
            separatorGroup = value;
        }

        public string GetKeyGroup()
        {
            return keyGroup;
        }

        public void SetKeyGroup(string value)
        {
            keyGroup = value;
        }

        public string GetValueGroup()
        {
            return valueGroup;
        }

        public void SetValueGroup(string value)
        {
            valueGroup = value;
        }

        public string GetWrapperGroup()
        {
            return wrapperGroup;
        }

        public void SetWrapperGroup(string value)
        {
            wrapperGroup = value;
        }

        public string GetQuantifierGroup()
        {
            return quantifierGroup;
        }

        public void SetQuantifierGroup(string value)
        {
            quantifierGroup = value;
        }

        public string GetAnchorGroup()
        {
            return anchorGroup;
        }

        public void SetAnchorGroup(string value)
        {
            anchorGroup = value;
        }

        public string GetFlagsGroup()
        {
            return flagsGroup;
        }

        public void SetFlagsGroup(string value)
        {
            flagsGroup = value;
        }

        public string GetEscapeGroup()
        {
            return escapeGroup;
        }

        public void SetEscapeGroup(string value)
        {
            escapeGroup = value;
        }

        public string GetNegationGroup()
        {
            return negationGroup;
        }

        public void SetNegationGroup(string value)
        {
            negationGroup = value;
        }

        public string GetStartGroup()
        {
            return startGroup;
        }

        public void SetStartGroup(string value)
        {
            startGroup = value;
        }

        public string GetFinishGroup()
        {
            return finishGroup;
        }

        public void SetFinishGroup(string value)
        {
            finishGroup = value;
        }

        public string GetStepGroup()
        {
            return stepGroup;
        }

        public void SetStepGroup(string value)
        {
            stepGroup = value;
        }

        public string GetTargetGroup()
        {
            return targetGroup;
        }

        public void SetTargetGroup(string value)
        {
            targetGroup = value;
        }

        public string GetFallbackGroup()
        {
            return fallbackGroup;
        }

        public void SetFallbackGroup(string value)
        {
            fallbackGroup = value;
        }

        /// <summary>
        /// Copies each named regex group into the result. The twelve modifier long names serve as
        /// group names, plus four other keys for quantifier, step, target and fallback, so a
        /// pattern exposes a value by naming its group that way. Four groups fall back to the
        /// setting's own strings: delimiter to GetDelimiter, prefix to GetNote, wrapper to
        /// GetPrefix and quantifier to GetSuffix; the rest fall back to empty.
        /// </summary>
        public static MatchResult FromMatch(Match match, ConfigurationSetting setting)
        {
            // A failed match yields success false with all groups null, the same as Failed().
            if (!match.Success)
            {
                MatchResult failed = new MatchResult();
                failed.SetSuccess(flag: false);
                return failed;
            }

            MatchResult result = new MatchResult();
            result.SetSuccess(flag: true);
            result.SetDelimiterGroup(ReadGroup(StringLookup.GetString(-1907468287), setting.GetDelimiter()));
            result.SetPrefixGroup(ReadGroup(StringLookup.GetString(-1907468095), setting.GetNote()));
            result.SetSeparatorGroup(ReadGroup(StringLookup.GetString(-1907468253), string.Empty));
            result.SetKeyGroup(ReadGroup(StringLookup.GetString(-1907468206), string.Empty));
            result.SetValueGroup(ReadGroup(StringLookup.GetString(-1907468265), string.Empty));
            result.SetWrapperGroup(ReadGroup(StringLookup.GetString(-1907468059), setting.GetPrefix()));
            result.SetQuantifierGroup(ReadGroup(StringLookup.GetString(-1907460158), setting.GetSuffix()));
            result.SetAnchorGroup(ReadGroup(StringLookup.GetString(-1907468172), string.Empty));
            result.SetFlagsGroup(ReadGroup(StringLookup.GetString(-1907468238), string.Empty));
            result.SetEscapeGroup(ReadGroup(StringLookup.GetString(-1907468217), string.Empty));
            result.SetNegationGroup(ReadGroup(StringLookup.GetString(-1907468041), string.Empty));
            result.SetStartGroup(ReadGroup(StringLookup.GetString(-1907468077), string.Empty));
            result.SetFinishGroup(ReadGroup(StringLookup.GetString(-1907468185), string.Empty));
            result.SetStepGroup(ReadGroup(StringLookup.GetString(-1907460726), string.Empty));
            result.SetTargetGroup(ReadGroup(StringLookup.GetString(-1907460666), string.Empty));
            result.SetFallbackGroup(ReadGroup(StringLookup.GetString(-1907467881), string.Empty));
            return result;

            // Group.Value is empty for a group that did not take part in the match, for one that
            // matched nothing, and for a name the pattern never defines, so all three take the
            // default. For example, when no delimiter group is captured, the result carries
            // GetDelimiter().
            string ReadGroup(string key, string defaultValue)
            {
                string value = match.Groups[key].Value;
                if (value.Length <= 0)
                {
                    return defaultValue;
                }

                return value;
            }
        }

        /// <summary>
        /// Builds a result from the name/value pairs a script produced, with the same defaults as
        /// FromMatch. It always reports success; Match calls it only after RunScript returns true.
        /// </summary>
        public static MatchResult FromDictionary(IDictionary<string, string> entries, ConfigurationSetting setting)
        {
            MatchResult result = new MatchResult();
            result.SetSuccess(flag: true);
            result.SetDelimiterGroup(ReadDictionaryValue(StringLookup.GetString(-1907468287), setting.GetDelimiter()));
            result.SetPrefixGroup(ReadDictionaryValue(StringLookup.GetString(-1907468095), setting.GetNote()));
            result.SetSeparatorGroup(ReadDictionaryValue(StringLookup.GetString(-1907468253), string.Empty));
            result.SetKeyGroup(ReadDictionaryValue(StringLookup.GetString(-1907468206), string.Empty));
            result.SetValueGroup(ReadDictionaryValue(StringLookup.GetString(-1907468265), string.Empty));
            result.SetWrapperGroup(ReadDictionaryValue(StringLookup.GetString(-1907468059), setting.GetPrefix()));
            result.SetQuantifierGroup(ReadDictionaryValue(StringLookup.GetString(-1907460158), setting.GetSuffix()));
            result.SetAnchorGroup(ReadDictionaryValue(StringLookup.GetString(-1907468172), string.Empty));
            result.SetFlagsGroup(ReadDictionaryValue(StringLookup.GetString(-1907468238), string.Empty));
            // Escape and negation are read here under different lookup keys from those FromMatch
            // uses for the same groups, so a script has to fill entries under these keys for those
            // values to arrive.
            result.SetEscapeGroup(ReadDictionaryValue(StringLookup.GetString(-1907461343), string.Empty));
            result.SetNegationGroup(ReadDictionaryValue(StringLookup.GetString(-1907461290), string.Empty));
            result.SetStartGroup(ReadDictionaryValue(StringLookup.GetString(-1907468077), string.Empty));
            result.SetFinishGroup(ReadDictionaryValue(StringLookup.GetString(-1907468185), string.Empty));
            result.SetStepGroup(ReadDictionaryValue(StringLookup.GetString(-1907460726), string.Empty));
            result.SetTargetGroup(ReadDictionaryValue(StringLookup.GetString(-1907460666), string.Empty));
            result.SetFallbackGroup(ReadDictionaryValue(StringLookup.GetString(-1907467881), string.Empty));
            return result;

            // Unlike ReadGroup, only a missing key falls back to the default. A key present with
            // an empty string keeps the empty string, so an empty delimiter entry overrides
            // GetDelimiter().
            string ReadDictionaryValue(string key, string defaultValue)
            {
                if (!entries.TryGetValue(key, out var value))
                {
                    return defaultValue;
                }

                return value;
            }
        }

        /// <summary>
        /// Returned in Script mode when there is no runner or the script reports no match.
        /// </summary>
        public static MatchResult Failed()
        {
            MatchResult result = new MatchResult();
            result.SetSuccess(flag: false);
            return result;
        }

        public bool GetSuccess()
        {
            return success;
        }

        public void SetSuccess(bool flag)
        {
            success = flag;
        }

        public string EmptyValue(string name)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Selects which derived field Match uses; it starts as Rules, the enum's zero value.
    /// </summary>
    private ConfigMode mode;

    /// <summary>
    /// Rule list for Rules mode. BuildExpression, SerializeRules and JoinRules all iterate it, so
    /// it has to be non-null once it is set.
    /// </summary>
    private Rule[] rules;

    private string pattern;

    /// <summary>
    /// BuildExpression output for rules. SetRules and ReadConfiguration recompute it, and it is
    /// never stored itself.
    /// </summary>
    private string compiledExpression;

    private string template;

    /// <summary>
    /// Apart from being stored, this is read only by ToString in Script mode.
    /// </summary>
    private string literal;

    /// <summary>
    /// Built from pattern in Pattern mode and from compiledExpression in Rules mode, and null in
    /// Script mode; Match uses it without a null check.
    /// </summary>
    private Regex regex;

    /// <summary>
    /// Non-null only in Script mode; it is rebuilt whenever mode or template changes.
    /// </summary>
    private ScriptRunner scriptRunner;

    /// <summary>
    /// These four start empty and act as the fallbacks that MatchResult uses when a match leaves
    /// the corresponding groups out.
    /// </summary>
    private string prefix = string.Empty;

    private string suffix = string.Empty;

    private string delimiter = string.Empty;

    private string note = string.Empty;

    public ConfigurationSetting()
    {
    }

    public ConfigurationSetting(IBosMonConfigurationStorage storage)
        : base(storage)
    {
    }

    public ConfigMode GetMode()
    {
        return mode;
    }

    /// <summary>
    /// Both derived objects depend on mode, so both are rebuilt before the new value is written;
    /// switching away from Script drops the runner. A pattern that Regex rejects throws here, after
    /// mode has already changed and before it is written.
    /// </summary>
    public void SetMode(ConfigMode value)
    {
        mode = value;
        regex = BuildRegex();
        scriptRunner = CreateScriptRunner();
        WriteIfNotNull(StringLookup.GetString(-1907458396), ModeToString(value));
    }

    public Rule[] GetRules()
    {
        return rules;
    }

    /// <summary>
    /// The expression is recompiled on every call, but the regex only while Rules mode is active;
    /// in other modes SetMode compiles it later when switching to Rules. A null array throws inside
    /// BuildExpression.
    /// </summary>
    public void SetRules(Rule[] value)
    {
        rules = value;
        compiledExpression = BuildExpression(rules);
        if (mode == ConfigMode.Rules)
        {
            regex = BuildRegex();
        }

        WriteIfNotNull(StringLookup.GetString(-1907458351), SerializeRules(rules));
    }

    public string GetPrefix()
    {
        return prefix;
    }

    /// <summary>
    /// The new value only affects defaults in later MatchResults. It is handed to WriteIfNotNull
    /// under its key, and the same holds for the suffix, delimiter and note setters below.
    /// </summary>
    public void SetPrefix(string value)
    {
        prefix = value;
        WriteIfNotNull(StringLookup.GetString(-1907458359), value);
    }

    public string GetSuffix()
    {
        return suffix;
    }

    public void SetSuffix(string value)
    {
        suffix = value;
        WriteIfNotNull(StringLookup.GetString(-1907458308), value);
    }

    public string GetDelimiter()
    {
        return delimiter;
    }

    public void SetDelimiter(string value)
    {
        delimiter = value;
        WriteIfNotNull(StringLookup.GetString(-1907458543), value);
    }

    public string GetNote()
    {
        return note;
    }

    public void SetNote(string value)
    {
        note = value;
        WriteIfNotNull(StringLookup.GetString(-1907458549), value);
    }

    public string GetPattern()
    {
        return pattern;
    }

    /// <summary>
    /// Rebuilds the regex only in Pattern mode, so in Rules mode a new pattern changes nothing that
    /// Match uses. Invalid syntax makes Regex throw ArgumentException after the field is assigned
    /// and before the value is written.
    /// </summary>
    public void SetPattern(string value)
    {
        pattern = value;
        if (mode == ConfigMode.Pattern)
        {
            regex = BuildRegex();
        }

        WriteIfNotNull(StringLookup.GetString(-1907458526), value);
    }

    public string GetCompiledExpression()
    {
        return compiledExpression;
    }

    public string GetTemplate()
    {
        return template;
    }

    /// <summary>
    /// The template is written before the runner is built, and an exception from the ScriptRunner
    /// constructor is not caught here, unlike in ReadConfiguration. Outside Script mode
    /// CreateScriptRunner returns null, so the template is only stored.
    /// </summary>
    public void SetTemplate(string value)
    {
        template = value;
        WriteIfNotNull(StringLookup.GetString(-1907458476), value);
        scriptRunner = CreateScriptRunner();
    }

    public string GetLiteral()
    {
        return literal;
    }

    public void SetLiteral(string value)
    {
        literal = value;
        WriteIfNotNull(StringLookup.GetString(-1907458489), value);
    }

    /// <summary>
    /// Picks the source text by mode: pattern in Pattern mode, compiledExpression in Rules mode,
    /// nothing in Script mode. A null source gives a null regex, while an empty compiledExpression
    /// from an empty rule list gives a regex that matches every input.
    /// </summary>
    private Regex BuildRegex()
    {
        if (mode == ConfigMode.Pattern)
        {
            if (pattern != null)
            {
                return new Regex(pattern);
            }

            return null;
        }

        if (mode == ConfigMode.Rules)
        {
            if (compiledExpression != null)
            {
                return new Regex(compiledExpression);
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// Returns null in every mode except Script, which is how leaving Script mode releases the
    /// runner.
    /// </summary>
    private ScriptRunner CreateScriptRunner()
    {
        if (mode == ConfigMode.Script)
        {
            return new ScriptRunner(template);
        }

        return null;
    }

    /// <summary>
    /// Rules, and so Builder, map to the final default text. ParseMode compares against the same
    /// three lookups, so each mode's text parses back to that mode.
    /// </summary>
    private string ModeToString(ConfigMode value)
    {
        if (value == ConfigMode.Pattern)
        {
            return StringLookup.GetString(-1907458433);
        }

        if (value == ConfigMode.Script)
        {
            return StringLookup.GetString(-1907458476);
        }

        return StringLookup.GetString(-1907458456);
    }

    /// <summary>
    /// Comparison ignores case; any text that is neither the Pattern nor the Script name, an empty
    /// string for instance, selects Rules.
    /// </summary>
    private ConfigMode ParseMode(string text)
    {
        if (text.Equals(StringLookup.GetString(-1907458433), StringComparison.OrdinalIgnoreCase))
        {
            return ConfigMode.Pattern;
        }

        if (text.Equals(StringLookup.GetString(-1907458476), StringComparison.OrdinalIgnoreCase))
        {
            return ConfigMode.Script;
        }

        return ConfigMode.Rules;
    }

    /// <summary>
    /// Scans count items beginning at start and returns the value of the first Literal, passing
    /// over fields and wildcards on the way. For [Field, Wildcard, Literal v] searched from index 1
    /// with count 2, it returns v. It returns empty both when no literal follows and when the first
    /// literal found is empty, and callers treat the two alike.
    /// </summary>
    private static string FindNextLiteral(Rule[] items, int start, int count)
    {
        for (int i = start; i < count + start; i++)
        {
            if (items[i].GetKind() == ItemKind.Literal)
            {
                return items[i].GetValue();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Writes a group whose name sits between two looked-up texts and which always ends with ')'.
    /// When content equals the special lookup that BuildExpression passes for fields, one of two
    /// fixed bodies is chosen purely by whether a terminator exists, and the terminator text itself
    /// is not written. Otherwise a non-empty content or terminator gives a '[' class built as in
    /// AppendCharacterClass, and with both empty the group has no body.
    /// </summary>
    private static void AppendNamedGroup(StringBuilder builder, string name, string content, string terminator)
    {
        builder.Append(StringLookup.GetString(-1907458149) + name + StringLookup.GetString(-1907458175));
        if (content != null && content == StringLookup.GetString(-1907458167))
        {
            if (!string.IsNullOrEmpty(terminator))
            {
                builder.Append(StringLookup.GetString(-1907458127));
            }
            else
            {
                builder.Append(StringLookup.GetString(-1907458113));
            }
        }
        else if (!string.IsNullOrEmpty(content) || !string.IsNullOrEmpty(terminator))
        {
            builder.Append('[');
            if (!string.IsNullOrEmpty(content))
            {
                builder.Append(content);
            }

            if (!string.IsNullOrEmpty(terminator))
            {
                builder.Append(StringLookup.GetString(-1907458138) + terminator);
            }

            builder.Append(StringLookup.GetString(-1907458130));
        }

        builder.Append(')');
    }

    /// <summary>
    /// Opens with '[', adds content if there is any, then a looked-up text followed by the
    /// terminator if there is one, and always closes with another looked-up text.
    /// </summary>
    private static void AppendCharacterClass(StringBuilder builder, string content, string terminator)
    {
        builder.Append('[');
        if (!string.IsNullOrEmpty(content))
        {
            builder.Append(content);
        }

        if (!string.IsNullOrEmpty(terminator))
        {
            builder.Append(StringLookup.GetString(-1907458138) + terminator);
        }

        builder.Append(StringLookup.GetString(-1907458130));
    }

    /// <summary>
    /// Reads only the first CSV row of the text and splits each cell at its first ':' into a kind
    /// label and a value, so a cell K:a:b gives value a:b. Cells without ':' are dropped silently,
    /// an unknown label throws BosMonNotFoundException, and no row gives an empty array.
    /// </summary>
    public static Rule[] ParseRules(string text)
    {
        List<Rule> list = new List<Rule>();
        CSVReader cSVReader = new CSVReader(text);
        List<string> list2 = cSVReader.ReadRow();
        if (list2 != null)
        {
            foreach (string item in list2)
            {
                string[] array = item.Split(new char[1] { ':' }, 2);
                if (array.Length == 2)
                {
                    ItemKind kind = Rule.ParseKind(array[0]);
                    Rule item2 = new Rule(kind, array[1]);
                    list.Add(item2);
                }
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Writes each rule as one comma-separated cell: its KindToLabel label, a looked-up separator
    /// and its value, enclosed on both sides by one looked-up text. Any occurrence of that
    /// enclosing text inside the value is first replaced by another lookup; a rule with a null
    /// value throws at Replace.
    /// </summary>
    public static string SerializeRules(Rule[] items)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (Rule rule in items)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(',');
            }

            stringBuilder.Append(StringLookup.GetString(-1907458383) + Rule.KindToLabel(rule.GetKind()) + StringLookup.GetString(-1907458091) + rule.GetValue().Replace(StringLookup.GetString(-1907458383), StringLookup.GetString(-1907458083)) + StringLookup.GetString(-1907458383));
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Joins each rule's ToString text for display and puts a comma before a rule unless the
    /// previous one is Start or End. For [Start, Field, Literal] the result is the start text, the
    /// field text, a comma, then the literal text.
    /// </summary>
    public static string JoinRules(Rule[] items)
    {
        StringBuilder stringBuilder = new StringBuilder();
        Rule previous = null;
        foreach (Rule rule in items)
        {
            if (stringBuilder.Length > 0 && previous != null && previous.GetKind() != ItemKind.Start && previous.GetKind() != ItemKind.End)
            {
                stringBuilder.Append(',');
            }

            stringBuilder.Append(rule);
            previous = rule;
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Walks the rules in order and appends one fragment per rule: '^' for Start, the escaped text
    /// for a Literal, a named group for a Field and a character class for a Wildcard. An empty
    /// array yields an empty string.
    /// </summary>
    public static string BuildExpression(Rule[] items)
    {
        int endIndex = -1;
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < items.Length; i++)
        {
            Rule rule = items[i];
            switch (rule.GetKind())
            {
                case ItemKind.Start:
                    {
                        stringBuilder.Append('^');
                        break;
                    }
                // End appends nothing itself; it records the index after which '$' is placed. When
                // End is last, '$' follows at once; otherwise it follows the next item, so [Start,
                // End, Literal x] sets the index to 2 and gives '^', then x, then '$'. A later End
                // overwrites the earlier index.
                case ItemKind.End:
                    {
                        if (i == items.Length - 1)
                        {
                            endIndex = i;
                        }
                        else
                        {
                            endIndex = i + 1;
                        }

                        break;
                    }
                case ItemKind.Field:
                    {
                        // Looks ahead only from the item after this field. The found literal only
                        // selects between the two group bodies, and the field value is escaped
                        // with Regex.Escape before it becomes the group name.
                        string text = FindNextLiteral(items, i + 1, items.Length - (i + 1));
                        if (string.IsNullOrEmpty(text))
                        {
                            AppendNamedGroup(stringBuilder, Regex.Escape(rule.GetValue()), StringLookup.GetString(-1907458167), string.Empty);
                        }
                        else
                        {
                            AppendNamedGroup(stringBuilder, Regex.Escape(rule.GetValue()), StringLookup.GetString(-1907458167), Regex.Escape(text));
                        }

                        break;
                    }
                case ItemKind.Literal:
                    {
                        stringBuilder.Append(Regex.Escape(rule.GetValue()));
                        break;
                    }
                case ItemKind.Wildcard:
                    {
                        // A wildcard with its own value becomes a class of that escaped value. An
                        // empty one becomes the special open class, or, when a literal follows, a
                        // class that takes the escaped literal as its terminator.
                        if (rule.GetValue() == null || rule.GetValue().Length == 0)
                        {
                            string text2 = FindNextLiteral(items, i + 1, items.Length - (i + 1));
                            if (string.IsNullOrEmpty(text2))
                            {
                                AppendCharacterClass(stringBuilder, StringLookup.GetString(-1907458167), string.Empty);
                            }
                            else
                            {
                                AppendCharacterClass(stringBuilder, string.Empty, Regex.Escape(text2));
                            }
                        }
                        else
                        {
                            AppendCharacterClass(stringBuilder, Regex.Escape(rule.GetValue()), string.Empty);
                        }

                        break;
                    }
            }

            // This check runs after every item, so '$' lands right behind the item at endIndex.
            if (endIndex == i)
            {
                stringBuilder.Append('$');
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns the compiled expression in Rules mode and the stored pattern in every other mode,
    /// Script included.
    /// </summary>
    public string GetRawValue()
    {
        if (mode == ConfigMode.Rules)
        {
            return compiledExpression;
        }

        return pattern;
    }

    /// <summary>
    /// Pattern and Rules both use the prebuilt regex, so it has to be non-null, which holds only if
    /// its source text was non-null when it was last built. In Script mode each call hands a fresh
    /// dictionary to the runner, and a false return or a null runner yields Failed().
    /// </summary>
    public MatchResult Match(string text)
    {
        switch (mode)
        {
            case ConfigMode.Pattern:
            case ConfigMode.Rules:
                {
                    return MatchResult.FromMatch(regex.Match(text), this);
                }
            case ConfigMode.Script:
                {
                    if (scriptRunner != null)
                    {
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        if (scriptRunner.RunScript(text, dictionary))
                        {
                            return MatchResult.FromDictionary(dictionary, this);
                        }
                    }

                    return MatchResult.Failed();
                }
            default:
                // Reached only for a value outside the three named modes, such as a cast integer.
                throw new BosMonInternalException(StringLookup.GetString(-1907458076));
        }
    }

    /// <summary>
    /// Gives summary text by mode: the raw pattern, the JoinRules text, or in Script mode a lookup
    /// followed by literal when literal is set. An empty result is replaced by a fixed fallback
    /// text, and a mode outside the three throws.
    /// </summary>
    public override string ToString()
    {
        string text;
        switch (mode)
        {
            default:
                throw new BosMonInternalException(StringLookup.GetString(-1907458076));
            case ConfigMode.Pattern:
                text = pattern;
                break;
            case ConfigMode.Rules:
                text = JoinRules(rules);
                break;
            case ConfigMode.Script:
                text = ((!string.IsNullOrEmpty(literal)) ? (StringLookup.GetString(-1907458279) + literal) : StringLookup.GetString(-1907458294));
                break;
        }

        if (string.IsNullOrEmpty(text))
        {
            return StringLookup.GetString(-1907458251);
        }

        return text;
    }

    /// <summary>
    /// Order matters here: mode, pattern and rules are read and the expression compiled before the
    /// runner and regex are built, because both derived objects depend on them. A failure while
    /// building the runner is logged and leaves scriptRunner null, so Match then returns Failed()
    /// in Script mode. An unknown rule label or a pattern that Regex rejects is not caught and
    /// propagates.
    /// </summary>
    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        mode = ParseMode(Storage.ReadString(StringLookup.GetString(-1907458396)));
        pattern = Storage.ReadString(StringLookup.GetString(-1907458526));
        rules = ParseRules(Storage.ReadString(StringLookup.GetString(-1907458351)));
        compiledExpression = BuildExpression(rules);
        prefix = Storage.ReadString(StringLookup.GetString(-1907458359));
        suffix = Storage.ReadString(StringLookup.GetString(-1907458308));
        delimiter = Storage.ReadString(StringLookup.GetString(-1907458543));
        note = Storage.ReadString(StringLookup.GetString(-1907458549));
        literal = Storage.ReadString(StringLookup.GetString(-1907458489));
        template = Storage.ReadString(StringLookup.GetString(-1907458476));
        try
        {
            scriptRunner = CreateScriptRunner();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907458261), ex);
            scriptRunner = null;
        }

        regex = BuildRegex();
    }

    /// <summary>
    /// Writes every input field under the same keys ReadConfiguration reads; compiledExpression,
    /// regex and scriptRunner are derived and are not stored. SerializeRules needs rules to be
    /// non-null here.
    /// </summary>
    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Storage.Write(StringLookup.GetString(-1907458396), ModeToString(mode));
        Storage.Write(StringLookup.GetString(-1907458526), pattern);
        Storage.Write(StringLookup.GetString(-1907458351), SerializeRules(rules));
        Storage.Write(StringLookup.GetString(-1907458359), prefix);
        Storage.Write(StringLookup.GetString(-1907458308), suffix);
        Storage.Write(StringLookup.GetString(-1907458543), delimiter);
        Storage.Write(StringLookup.GetString(-1907458549), note);
        Storage.Write(StringLookup.GetString(-1907458489), literal);
        Storage.Write(StringLookup.GetString(-1907458476), template);
    }

    /// <summary>
    /// Adds no integer settings of its own.
    /// </summary>
    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            return base.IntVariables;
        }
    }

    /// <summary>
    /// Declares the nine string keys this class stores, each with its default, and merges them with
    /// the base class list. The mode default is the lookup that ModeToString returns for Rules, and
    /// the prefix key is the only other whose default is a lookup rather than string.Empty.
    /// </summary>
    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            TKeyVal<string>[] array = new TKeyVal<string>[9]
            {
            new TKeyVal<string>(StringLookup.GetString(-1907458351), string.Empty),
            new TKeyVal<string>(StringLookup.GetString(-1907458526), string.Empty),
            new TKeyVal<string>(StringLookup.GetString(-1907458476), string.Empty),
            new TKeyVal<string>(StringLookup.GetString(-1907458489), string.Empty),
            new TKeyVal<string>(StringLookup.GetString(-1907458396), StringLookup.GetString(-1907458456)),
            new TKeyVal<string>(StringLookup.GetString(-1907458359), StringLookup.GetString(-1907466383)),
            new TKeyVal<string>(StringLookup.GetString(-1907458308), string.Empty),
            new TKeyVal<string>(StringLookup.GetString(-1907458543), string.Empty),
            new TKeyVal<string>(StringLookup.GetString(-1907458549), string.Empty)
            };
            return Merge(array, base.StringVariables);
        }
    }
}
