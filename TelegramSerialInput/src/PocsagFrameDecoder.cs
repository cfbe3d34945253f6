/*
 * Reads a text feed line by line and raises a PocsagTelegram for each completed sequence of
 * timestamp line, address line and body line. ProcessFrame steps through that sequence with the
 * commandMode field. The timestamp, group id, message index, body and discard flag are kept in
 * fields between calls. Addresses are resolved against the alarm-list dictionary of the
 * FrameDecoderSettings after TranslateFrameCharset has rewritten special and control characters.
 * EmitFrameTelegram builds and raises the telegram and resets to the timestamp step, as unmatched
 * lines and exceptions also do.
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

internal sealed class PocsagFrameDecoder : IOutputSink
{
    /// <summary>
    /// Source of the alarm list, conversion options, alternate-timestamp switch and decoder id; it
    /// is assigned only in the constructor.
    /// </summary>
    private FrameDecoderSettings telegramInputXml;
    private ITelegramEventProcessor processor;
    private IPocsagTranslationTable translationTable;
    /// <summary>
    /// 0 or 1 expects a timestamp, 2 an address, 3 a body. ProcessFrame advances it, and
    /// EmitFrameTelegram and ResetFrameMatchCount return it to 0.
    /// </summary>
    private int commandMode;
    /// <summary>
    /// Ticks of the last parsed timestamp line, used when alternate timestamps are off.
    /// </summary>
    private long messageTimestamp;
    /// <summary>
    /// Read by EmitFrameTelegram to choose the option bits; it persists until a body line rewrites
    /// it.
    /// </summary>
    private bool DiscardMessage;
    /// <summary>
    /// These three fields are filled across the address and body steps and are read when the
    /// telegram is built.
    /// </summary>
    private string flexMessageGroupId = string.Empty;
    private string flexMessage = string.Empty;
    private string flexMsgIndex = string.Empty;

    public event EventHandler<TelegramEventArgs> TelegramReceived = delegate { };
    /// <summary>
    /// Subscribing through the interface adds the handler to TelegramReceived itself.
    /// </summary>
    event EventHandler<TelegramEventArgs> IOutputSink.Telegram { add => TelegramReceived += value; remove => TelegramReceived -= value; }
    /// <summary>
    /// A test line advances the same state machine as live input, so it yields a telegram only when
    /// it arrives in the body step.
    /// </summary>
    void IOutputSink.SendTestTelegram(string line) => ProcessFrame(line);

    public PocsagFrameDecoder(FrameDecoderSettings parent)
    {
        if (parent == null)
            throw new BosMonArgumentNullException();

        // The processor is only needed later, for unique timestamps in EmitFrameTelegram.
        processor = Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("Internal.Telegrams");
        translationTable = PelneNorPlugin.TranslationTable;

        // Control-character substitution depends on this table, so a missing one stops
        // construction.
        if (translationTable == null)
            throw new BosMonInternalException("No translation table found for POCSAG!");

        telegramInputXml = parent;
    }

    /// <summary>
    /// Rewrites @ [ \ ] { | } ~ to § Ä Ö Ü ä ö ü ß, and replaces control characters with the
    /// table's text for their code. The out flag is set when any character above 127 occurs; such
    /// characters are kept unless they are control characters.
    /// </summary>
    public static string TranslateFrameCharset(string str, IPocsagTranslationTable translationTable, out bool containsUTF8Characters)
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
                // A replacement of length n advances strIdx by n - 1 before the loop increment.
                // Example: a 3-character text at index 0 puts the next check at index 3. With an
                // empty text the same index is rechecked, and it now holds the following
                // character.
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
    /// Each match is replaced and the search resumes after the inserted text, so toStr is never
    /// matched again. Example: "x::y" with "::" to ":" finds index 1, gives "x:y", and resumes at 2
    /// with no further match. String.IndexOf(string, int) compares with the current culture. The
    /// shown caller only passes a non-empty fromStr.
    /// </summary>
    public static string ReplaceAllInFrame(string str, string fromStr, string toStr, out bool replaced)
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
    /// Accepts a 14-character yyyyMMddHHmmss stamp or a 16-character stamp with a two-digit year
    /// and four fraction digits; other lengths fail without parsing. The null provider means the
    /// current culture is used, and the ticks come from a DateTime of unspecified kind.
    /// </summary>
    private static bool ParseDateTimeFromString(string str, out long timestamp)
    {
        if (str.Length == 14)
        {
            if (DateTime.TryParseExact(str, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out DateTime dt))
            {
                timestamp = dt.Ticks;
                return true;
            }
        }
        if (str.Length == 16)
        {
            // With a two-digit year the culture's calendar picks the century. The four fraction
            // digits give ten-thousandths of a second.
            if (DateTime.TryParseExact(str, "yyMMddHHmmssffff", null, System.Globalization.DateTimeStyles.None, out DateTime dt))
            {
                timestamp = dt.Ticks;
                return true;
            }
        }
        // On failure 0 is written to the out value, which is messageTimestamp itself in
        // ProcessFrame.
        timestamp = 0;
        return false;
    }

    /// <summary>
    /// Handles one trimmed line according to commandMode. A line that fails its step is logged at
    /// verbose level and the parser restarts at the timestamp step without retrying that line. Any
    /// exception, including one thrown by a telegram handler, resets the state before it is
    /// rethrown.
    /// </summary>
    public void ProcessFrame(string line)
    {
        try
        {
            line = line.Trim();

            bool handled = true;

            switch (commandMode)
            {
                // Step #1: Timecode wait mode, get timecode.
                case 0:
                // Only a timestamp of 14 or 16 characters moves the parser on to the address step.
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

                    // Keys in the alarm list are matched against the translated line, so they must
                    // contain the substituted characters.
                    line = TranslateFrameCharset(line, translationTable, out bool _);

                    // For an empty line both parts stay empty, and only a lookup of the whole line
                    // can then succeed.
                    if (line.Length > 0)
                    {
                        addressWithoutLastChar = line.Substring(0, line.Length - 1);
                        // The lowercased last character is the candidate index; the later lookups
                        // accept only a to d.
                        msgIndex = line.Substring(line.Length - 1).ToLower();
                    }

                    // The first lookup that succeeds wins: an 8-character value for the whole line
                    // is split into a 7-character group id and an index. A 7-character value for
                    // the whole line is used whole. An 8-character value under the line plus "1"
                    // is used whole as group id. A 7-character value under the line minus its last
                    // character is used as group id. The last three take the index from the line's
                    // last character.
                    string address;

                    // Exists address + message index key? => Extracted data from alarm list!
                    if (telegramInputXml.GetAlarmListDictionary().ContainsKey(line)
                        && (address = telegramInputXml.GetAlarmListDictionary()[line]).Length == 8)
                    {
                        flexMessageGroupId = address.Substring(0, 7);
                        flexMsgIndex = address.Substring(7, 1).ToLower();
                    }
                    else if (telegramInputXml.GetAlarmListDictionary().ContainsKey(line)
                        && (address = telegramInputXml.GetAlarmListDictionary()[line]).Length == 7 && (msgIndex.Length == 1) && ((msgIndex[0] >= 'a') && (msgIndex[0] <= 'd')))
                    {
                        flexMessageGroupId = address;
                        flexMsgIndex = msgIndex;
                    }
                    else if (telegramInputXml.GetAlarmListDictionary().ContainsKey(line + "1")
                        && (address = telegramInputXml.GetAlarmListDictionary()[line + "1"]).Length == 8 && (msgIndex.Length == 1) && ((msgIndex[0] >= 'a') && (msgIndex[0] <= 'd')))
                    {
                        flexMessageGroupId = address;
                        flexMsgIndex = msgIndex;
                    }
                    else if (telegramInputXml.GetAlarmListDictionary().ContainsKey(addressWithoutLastChar)
                        && (address = telegramInputXml.GetAlarmListDictionary()[addressWithoutLastChar]).Length == 7 && (msgIndex.Length == 1) && ((msgIndex[0] >= 'a') && (msgIndex[0] <= 'd')))
                    {
                        // Example: for a line K + "c" where only K is a key with a 7-character
                        // value, this branch sets the group id to that value and the index to "c".
                        flexMessageGroupId = address;
                        flexMsgIndex = msgIndex;
                    }
                    else
                    {
                        // No match, so the line is logged and the parser returns to the timestamp
                        // step.
                        handled = false;
                        break;
                    }

                    commandMode++;
                    break;

                // Step #3: Message body wait mode.
                case 3:
                    flexMessage = TranslateFrameCharset(line, translationTable, out bool UTF8Characters);

                    // When the group id is "0000400" and the body begins with a valid 8-character
                    // configuration key, that key supplies the group id and index and the text is
                    // emitted empty. This path returns before the discard flag is reset below.
                    if (flexMessageGroupId == "0000400" && flexMessage.Length >= 8 && ConfigurationDictionary.IsValidKey(flexMessage.Substring(0, 8), false))
                    {
                        flexMessageGroupId = flexMessage.Substring(0, 7);
                        flexMsgIndex = flexMessage.Substring(7, 1).ToLower();
                        flexMessage = string.Empty;
                        EmitFrameTelegram();
                        break;
                    }

                    // Discard is set by non-ASCII input when that option is on, or by any
                    // check-string replacement. It is cleared at the start of each message body.
                    DiscardMessage = false;
                    if (telegramInputXml.GetConvertUnknownCharacters())
                    {
                        // Binary data only?
                        if (UTF8Characters && telegramInputXml.GetConvertSourceWasUTF8())
                        {
                            DiscardMessage = true;
                        }
                        // Control code replacement data found?
                        else if (telegramInputXml.GetConvertCheckString().Length > 0)
                        {
                            flexMessage = ReplaceAllInFrame(flexMessage, telegramInputXml.GetConvertCheckString(), telegramInputXml.GetConvertReplaceString(), out DiscardMessage);
                        }
                    }
                    else
                    {
                        DiscardMessage = false;
                    }

                    // The telegram is emitted even when marked for discard; the flag only selects
                    // the option bits.
                    EmitFrameTelegram();

                    break;
            }

            if (!handled)
            {
                BosMonLog.WriteLine(LogSeverity.Verbose, ApplicationData.ApplicationID, string.Empty, string.Format("FLEX processor: Skipping unknown line \"{0}\" (length {1})", line, line.Length));
                ResetFrameMatchCount();
            }
        }
        catch (Exception)
        {
            // After the reset, the next line is parsed as a timestamp.
            ResetFrameMatchCount();
            throw;
        }
    }

    /// <summary>
    /// Only the step resets; the group id, index and body fields keep their last values.
    /// </summary>
    public void ResetFrameMatchCount()
    {
        commandMode = 0;
    }

    protected void EmitFrameTelegram()
    {
        // Discard wins. Otherwise a non-empty check string sets the other bit, even when
        // conversion is off. Otherwise options are 0.
        uint telegramOptions = 0;

        if (DiscardMessage)
        {
            telegramOptions = 0x200000u;
        }
        else if (telegramInputXml.GetConvertCheckString().Length > 0)
        {
            telegramOptions = 0x100000u;
        }

        // The timestamp comes from the processor when alternate timestamps are on, and otherwise
        // from the parsed timestamp line.
        PocsagTelegram telegram = new PocsagTelegram(
            (telegramInputXml.GetAlternateTimestamps()) ? processor.GetUniqueTimestamp() : messageTimestamp,
            flexMessageGroupId,
            flexMessage, 
            flexMsgIndex,
            telegramOptions, telegramInputXml.GetDecoderId(), null);

        // The handler list starts with an empty delegate, and handler exceptions reach
        // ProcessFrame's catch.
        TelegramReceived?.Invoke(this, new TelegramEventArgs(telegram));

        // A completed telegram always hands the next line to the timestamp step.
        commandMode = 0;
    }
}
