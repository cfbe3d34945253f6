/*
 * Turns text lines into POCSAG telegrams and raises them through the IOutputSink Telegram event.
 * The constructor fetches the telegram event processor for Namespace.SerialAdc and the plugin's
 * translation table, rejecting a null table or settings. Each line given to ProcessRawLine, also
 * via SendTestTelegram, is split into fields, its message translated by TranslateText, and the
 * telegram stamped with a unique timestamp and the settings' id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using static BosMon.BosMonClasses;

using PelneNor;

sealed class TcpDecoder : IOutputSink
{
    private DecoderSettings settings;
    private ITelegramEventProcessor telegramEventProcessor;
    private IPocsagTranslationTable translationTable;

    public TcpDecoder(DecoderSettings settings)
    {
        telegramEventProcessor = Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(Namespace.SerialAdc);

        IPocsagTranslationTable pocsagTranslationTable = PelneNorPlugin.TranslationTable;
        if (pocsagTranslationTable == null)
        {
            throw new BosMonInternalException("Error in source code: translationTable may not be null!");
        }

        if (settings == null)
        {
            throw new BosMonArgumentNullException("Error in source code: serialPortReader may not be null!");
        }

        this.settings = settings;
        this.translationTable = pocsagTranslationTable;
    }

    #region events
    private event EventHandler<TelegramEventArgs> telegramReceived;
    /// <summary>
    /// The interface event and the Add/Remove methods share one backing delegate, so handlers
    /// attached either way receive the same telegrams.
    /// </summary>
    event EventHandler<TelegramEventArgs> IOutputSink.Telegram { add => telegramReceived += value; remove => telegramReceived -= value; }
    void IOutputSink.SendTestTelegram(string line) => ProcessRawLine(line);

    public void AddTelegramReceived(EventHandler<TelegramEventArgs> handler)
    {
        telegramReceived += handler;
    }

    public void RemoveTelegramReceived(EventHandler<TelegramEventArgs> handler)
    {
        telegramReceived -= handler;
    }
    #endregion

    #region utils
    /// <summary>
    /// translates special and control characters in <paramref name="aData"/>
    /// </summary>
    public static string TranslateText(string aData, IPocsagTranslationTable translationTable)
    {
        StringBuilder stringBuilder = new StringBuilder(aData);

        for (int i = 0; i < stringBuilder.Length; i++)
        {
            switch (stringBuilder[i])
            {
                // These printable characters are mapped one-for-one to German letters and §,
                // keeping the string length unchanged.
                case '@':
                    stringBuilder[i] = '§';
                    break;
                case '[':
                    stringBuilder[i] = 'Ä';
                    break;
                case '\\':
                    stringBuilder[i] = 'Ö';
                    break;
                case ']':
                    stringBuilder[i] = 'Ü';
                    break;
                case '{':
                    stringBuilder[i] = 'ä';
                    break;
                case '|':
                    stringBuilder[i] = 'ö';
                    break;
                case '}':
                    stringBuilder[i] = 'ü';
                    break;
                case '~':
                    stringBuilder[i] = 'ß';
                    break;
                default:
                    {
                        if (char.IsControl(stringBuilder[i]))
                        {
                            // A control character is replaced by the table's text for its code,
                            // and i moves to the last inserted character; e.g. a four-character
                            // replacement at i = 2 sets i to 5, so checking resumes at 6.
                            string s = translationTable.Get((byte)stringBuilder[i]);
                            stringBuilder.Remove(i, 1).Insert(i, s);
                            i = i + s.Length - 1;
                        }
                        break;
                    }
            }
        }
        return stringBuilder.ToString();
    }
    #endregion

    #region IOutputSink interface
    public void ProcessRawLine(string aLine)
    {
        // At most four fields: the fourth keeps the rest of the line, spaces included, as message
        // text; "a b 1234567-A hello world" gives ["a", "b", "1234567-A", "hello world"].
        string[] header = aLine.Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if ((header.Length == 3) || (header.Length == 4))
        {
            // Split at the first '-' only: "1234567-A" gives "1234567" and "A", the second piece
            // lowercased. Lines without a '-' there, or with fewer than three fields, are dropped
            // without error.
            string[] p = header[2].Split(new char[] { '-' }, 2);

            if (p.Length == 2)
            {
                uint length = 0;
                string dataString = (header.Length == 3) ? string.Empty : TranslateText(header[3], translationTable);
                // A three-field line gives an empty message; the length argument is always 0.
                PocsagTelegram pocsagTelegram = new PocsagTelegram(telegramEventProcessor.GetUniqueTimestamp(), p[0], dataString, p[1].ToLower(), length, settings.GetId(), null);
                telegramReceived?.Invoke(this, new TelegramEventArgs(pocsagTelegram));
            }
        }
    }

    public void Stop() { /* no-op */ }
    #endregion
}
