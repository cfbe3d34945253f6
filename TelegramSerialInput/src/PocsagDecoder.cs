/*
 * Reads a line-oriented POCSAG text feed and raises a PocsagTelegram for each completed group of
 * three lines: a timestamp line, an address line and a message-body line. ProcessMessage drives
 * the sequence through the commandMode field. The timestamp, group id, message index, body and
 * discard flag are kept in fields between calls. Address lines are looked up in the alarm-list
 * dictionary of the DecoderSettings, after TranslateCharset has rewritten special and control
 * characters. EmitTelegram builds and raises the telegram and returns to the timestamp step, and
 * unmatched lines and exceptions also return there.
 */
using System;
using System.Text;
using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Data.Processors;
using BosMon.Data;
using BosMon.Config;
using BosMon.Exceptions;
using PelneNor;
using BosMon.Data.Telegrams;
using BosMon.AppConfig;
using BosMon.Utils;
using BosMon.Log;

/// <summary>
/// Each instance keeps state for one stream, so lines must be fed in order from a single input;
/// feeding two inputs through one instance would mix their fields.
/// </summary>
internal sealed class PocsagDecoder : IOutputSink
{
    /// <summary>
    /// Supplies the alarm-list dictionary, the conversion options, the alternate-timestamp switch
    /// and the decoder id; it is set once, by the constructor.
    /// </summary>
    private DecoderSettings telegramInputXml;
    private ITelegramEventProcessor processor;
    private IPocsagTranslationTable translationTable;
    /// <summary>
    /// Parser state: 0 or 1 waits for a timestamp line, 2 for an address line, 3 for a message
    /// body. Only ProcessMessage advances it; EmitTelegram and ResetMatchCount put it back to 0.
    /// </summary>
    private int commandMode;
    /// <summary>
    /// Ticks from the last accepted timestamp line; EmitTelegram uses them unless alternate
    /// timestamps are enabled.
    /// </summary>
    private long messageTimestamp;
    /// <summary>
    /// Decides in EmitTelegram whether the discard option bit is set; it keeps its value until a
    /// body line sets it again.
    /// </summary>
    private bool DiscardMessage;
    /// <summary>
    /// Group id and message index come from the address line, or for one special group from the
    /// body, and stay set until the next match overwrites them.
    /// </summary>
    private string pocsagMessageGroupId = string.Empty;
    private string pocsagMessage = string.Empty;
    private string pocsagMsgIndex = string.Empty;

    public event EventHandler<TelegramEventArgs> TelegramReceived = delegate { };
    /// <summary>
    /// The interface event is an alias for TelegramReceived, so subscribers through either one see
    /// the same invocations.
    /// </summary>
    event EventHandler<TelegramEventArgs> IOutputSink.Telegram { add => TelegramReceived += value; remove => TelegramReceived -= value; }
    /// <summary>
    /// A test line goes through the same state machine as live input, so it only yields a telegram
    /// when it arrives as the body line after a timestamp and an address.
    /// </summary>
    void IOutputSink.SendTestTelegram(string line) => ProcessMessage(line);

    public PocsagDecoder(DecoderSettings parent)
    {
        if (parent == null)
            throw new BosMonArgumentNullException();

        // The processor is used only in EmitTelegram, to get unique timestamps when alternate
        // timestamps are enabled.
        processor = Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("Internal.Telegrams");
        translationTable = PelneNorPlugin.TranslationTable;

        // Without a table, control characters in addresses and bodies could not be substituted, so
        // construction fails instead.
        if (translationTable == null)
            throw new BosMonInternalException("No translation table found for POCSAG!");

        telegramInputXml = parent;
    }

    /// <summary>
    /// Maps @ [ \ ] { | } ~ one-for-one to § Ä Ö Ü ä ö ü ß and replaces each control character with
    /// the table's text for its code. The out flag reports whether any character above 127 was
    /// seen; such characters pass through unchanged unless they are control characters.
    /// </summary>
    public static string TranslateCharset(string str, IPocsagTranslationTable translationTable, out bool containsUTF8Characters)
    {
        StringBuilder strBuilder = new StringBuilder(str);

        containsUTF8Characters = false;

        for (int strIdx = 0; strIdx < strBuilder.Length; strIdx++)
        {
            char strChar = strBuilder[strIdx];

            if (strChar > 127)
            {
                containsUTF8Characters = true;
            }

            if (strChar == '@')
            {
                strBuilder[strIdx] = '§';
            }

            else if (strChar == '[')
            {
                strBuilder[strIdx] = 'Ä';
            }
            else if (strChar == '\\')
            {
                strBuilder[strIdx] = 'Ö';
            }
            else if (strChar == ']')
            {
                strBuilder[strIdx] = 'Ü';
            }
            else if (strChar == '{')
            {
                strBuilder[strIdx] = 'ä';
            }
            else if (strChar == '|')
            {
                strBuilder[strIdx] = 'ö';
            }
            else if (strChar == '}')
            {
                strBuilder[strIdx] = 'ü';
            }
            else if (strChar == '~')
            {
                strBuilder[strIdx] = 'ß';
            }
            else if (char.IsControl(strChar))
            {
                // The replacement text may be any length. Example: a control character at index 3
                // replaced by 5 characters leaves strIdx at 3 + 4 = 7, and the loop increment
                // moves on to 8, the first character after the insert. An empty replacement gives
                // 2, so index 3, which now holds the next character, is checked again.
                string plaintext = translationTable.Get((byte)strChar);

                // Replace invalid character with filler data.
                strBuilder.Remove(strIdx, 1  /* the invalid character */ ).Insert(strIdx, plaintext);

                // Set context to filled character & jump over it.
                strIdx += plaintext.Length - 1 /* -1 for for overhead */;
            }
        }

        return strBuilder.ToString();
    }

    /// <summary>
    /// Replaces every occurrence left to right and resumes just past each inserted toStr, so
    /// replacement text is never rescanned. Example: "a--b" with "--" to "-" gives "a-b" at index
    /// 1; the search resumes at 2 and finds nothing. The flag is true after at least one
    /// replacement. Matching uses String.IndexOf(string, int), which compares with the current
    /// culture. The only shown caller passes a non-empty fromStr.
    /// </summary>
    public static string ReplaceAll(string str, string fromStr, string toStr, out bool replaced)
    {
        int index = 0;

        replaced = false;

        while ((index = str.IndexOf(fromStr, index)) >= 0)
        {
            str = str.Remove(index, fromStr.Length).Insert(index, toStr);

            // Next position.
            index += toStr.Length;

            replaced = true;
        }

        return str;
    }

    /// <summary>
    /// Only 14- or 17-character lines are tried. Any other length fails without parsing. The ticks
    /// come from a DateTime of unspecified kind, parsed with the current culture.
    /// </summary>
    private static bool ParseDateTimeFromString(string str, out long timestamp)
    {
        // Both formats are digits only, with no separators and the year first. A line of the right
        // length that holds an impossible date still fails.
        if (str.Length == 14)
        {
            if (DateTime.TryParseExact(str, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out DateTime dt))
            {
                timestamp = dt.Ticks;                
                return true;
            }
        }
        if (str.Length == 17)
        {
            if (DateTime.TryParseExact(str, "yyyyMMddHHmmssfff", null, System.Globalization.DateTimeStyles.None, out DateTime dt))
            {
                timestamp = dt.Ticks;
                return true;
            }
        }
        // Failure writes 0 into the out value, which in ProcessMessage is messageTimestamp itself,
        // so a rejected line clears the stored timestamp.
        timestamp = 0;
        return false;
    }

    /// <summary>
    /// Consumes one line and advances the three-step state machine. Lines are trimmed first, so
    /// surrounding whitespace never affects matching. A line that does not fit the expected step is
    /// logged at verbose level and the state returns to waiting for a timestamp, and that line is
    /// not retried as a timestamp. Exceptions, including those thrown by event handlers during
    /// EmitTelegram, reset the state and are rethrown.
    /// </summary>
    public void ProcessMessage(string line)
    {
        try
        {
            // A null line throws here, and the catch below turns that into a reset followed by a
            // rethrow.
            line = line.Trim();

            bool handled = true;

            switch (commandMode)
            {
                // Step #1: Timecode wait mode, get timecode.
                case 0:
                // States 0 and 1 are handled alike; only a 14- or 17-character timestamp moves the
                // parser on to the address step.
                case 1:
                    if (!ParseDateTimeFromString(line, out messageTimestamp))
                    {
                        handled = false;
                        break;
                    }

                    commandMode = 2;

                    break;

                // Step #2: Address wait mode, get address.
                case 2:
                    string addressWithoutLastChar = string.Empty;
                    string msgIndex = string.Empty;

                    // Translation runs before lookup, so alarm-list keys must be written in
                    // translated form, for example with Ä where the feed sends '['.
                    line = TranslateCharset(line, translationTable, out bool _);

                    // An empty line leaves both parts empty, so only the first lookup, on the
                    // whole line, can match.
                    if (line.Length > 0)
                    {
                        // The last character is split off as a candidate message index and
                        // lowercased, so 'A' to 'D' are accepted as 'a' to 'd'.
                        addressWithoutLastChar = line.Substring(0, line.Length - 1);
                        msgIndex = line.Substring(line.Length - 1).ToLower();
                    }

                    // Lookups are tried in order and the first match wins. First, the whole line
                    // maps to an 8-character value. Second, the whole line maps to a 7-character
                    // value. Third, the line plus "1" maps to an 8-character value. Fourth, the
                    // line without its last character maps to a 7-character value. The last three
                    // lookups also require the line's last character to be a to d and take the
                    // index from it.
                    string address;

                    // Exists address + message index key? => Extracted data from alarm list!
                    if (telegramInputXml.GetAlarmListDictionary().ContainsKey(line)
                        && (address = telegramInputXml.GetAlarmListDictionary()[line]).Length == 8)
                    {
                        // The first lookup takes the index from the stored value, not from the
                        // line, so the line's last character need not be a to d.
                        pocsagMessageGroupId = address.Substring(0, 7);
                        pocsagMsgIndex = address.Substring(7, 1).ToLower();
                    }
                    else if (telegramInputXml.GetAlarmListDictionary().ContainsKey(line)
                        && (address = telegramInputXml.GetAlarmListDictionary()[line]).Length == 7 && (msgIndex.Length == 1) && ((msgIndex[0] >= 'a') && (msgIndex[0] <= 'd')))
                    {
                        pocsagMessageGroupId = address;
                        pocsagMsgIndex = msgIndex;
                    }
                    else if (telegramInputXml.GetAlarmListDictionary().ContainsKey(line + "1")
                        && (address = telegramInputXml.GetAlarmListDictionary()[line + "1"]).Length == 8 && (msgIndex.Length == 1) && ((msgIndex[0] >= 'a') && (msgIndex[0] <= 'd')))
                    {
                        // Here the whole 8-character value becomes the group id instead of being
                        // split into group id and index.
                        pocsagMessageGroupId = address;
                        pocsagMsgIndex = msgIndex;
                    }
                    else if (telegramInputXml.GetAlarmListDictionary().ContainsKey(addressWithoutLastChar)
                        && (address = telegramInputXml.GetAlarmListDictionary()[addressWithoutLastChar]).Length == 7 && (msgIndex.Length == 1) && ((msgIndex[0] >= 'a') && (msgIndex[0] <= 'd')))
                    {
                        // Reached, for example, for a line K + "B" where K alone maps to a
                        // 7-character value: the first three lookups miss and the index becomes
                        // "b".
                        pocsagMessageGroupId = address;
                        pocsagMsgIndex = msgIndex;
                    }
                    else
                    {
                        // No lookup matched, so the line is logged and the state resets, and the
                        // parsed timestamp is not used.
                        handled = false;
                        break;
                    }

                    // Moves from state 2 to state 3, so the next line is treated as the message
                    // body.
                    commandMode++;
                    break;

                // Step #3: Message body wait mode.
                case 3:
                    pocsagMessage = TranslateCharset(line, translationTable, out bool UTF8Characters);

                    // For the group id "0000400", a body whose first 8 characters form a valid
                    // configuration key supplies the group id and index and is emitted with empty
                    // text. DiscardMessage keeps the value left by the previous body on this path.
                    if (pocsagMessageGroupId == "0000400" && pocsagMessage.Length >= 8 && ConfigurationDictionary.IsValidKey(pocsagMessage.Substring(0, 8), false))
                    {
                        pocsagMessageGroupId = pocsagMessage.Substring(0, 7);
                        pocsagMsgIndex = pocsagMessage.Substring(7, 1).ToLower();
                        pocsagMessage = string.Empty;
                        EmitTelegram();
                        break;
                    }

                    // With conversion on, a non-ASCII body sets discard when that option is set.
                    // Otherwise, with a check string, discard becomes whether any replacement
                    // happened. With conversion on but neither case true, the flag is cleared.
                    if (telegramInputXml.GetConvertUnknownCharacters())
                    {
                        DiscardMessage = false;
                        // Binary data only?
                        if (UTF8Characters && telegramInputXml.GetConvertSourceWasUTF8())
                        {
                            DiscardMessage = true;
                        }
                        // Control code replacement data found?
                        else if (telegramInputXml.GetConvertCheckString().Length > 0)
                        {
                            pocsagMessage = ReplaceAll(pocsagMessage, telegramInputXml.GetConvertCheckString(), telegramInputXml.GetConvertReplaceString(), out DiscardMessage);
                        }
                    }
                    else
                    {
                        DiscardMessage = false;
                    }

                    // Emits even when DiscardMessage is true; the flag only changes the option
                    // bits.
                    EmitTelegram();

                    break;
            }

            if (!handled)
            {
                BosMonLog.WriteLine(LogSeverity.Verbose, ApplicationData.ApplicationID, string.Empty, string.Format("POCSAG processor: Skipping unknown line \"{0}\" (length {1})", line, line.Length));
                ResetMatchCount();
            }
        }
        catch (Exception)
        {
            // Resetting before the rethrow makes the next line be treated as a timestamp.
            ResetMatchCount();
            throw;
        }
    }

    /// <summary>
    /// Returns the parser to waiting for a timestamp; the last group id, index and body stay in
    /// their fields.
    /// </summary>
    public void ResetMatchCount()
    {
        commandMode = 0;
    }

    protected void EmitTelegram()
    {
        // Discard takes priority. Otherwise a configured check string sets the other bit, whether
        // or not conversion is enabled. With neither, options stay 0.
        uint telegramOptions = 0;

        if (DiscardMessage)
        {
            telegramOptions = 0x200000u;
        }
        else if (telegramInputXml.GetConvertCheckString().Length > 0)
        {
            telegramOptions = 0x100000u;
        }

        // The timestamp is a fresh unique one from the processor when alternate timestamps are on,
        // and otherwise the ticks parsed from the timestamp line.
        PocsagTelegram telegram = new PocsagTelegram(
            (telegramInputXml.GetAlternateTimestamps()) ? processor.GetUniqueTimestamp() : messageTimestamp, pocsagMessageGroupId, pocsagMessage, pocsagMsgIndex, telegramOptions, telegramInputXml.GetDecoderId(), null);

        // The event starts with an empty handler, and exceptions from handlers propagate back into
        // ProcessMessage's catch.
        TelegramReceived?.Invoke(this, new TelegramEventArgs(telegram));

        // The reset comes after the event, so each completed message starts the next cycle at the
        // timestamp step.
        commandMode = 0;
    }
}
