/*
 * Builds telegram objects from database rows. MapColumns looks up the column positions once for a
 * reader, and ReadTelegram then uses that mapping on each row. ReadTelegram splits the stored
 * address string by telegram type, adds the from-database flag and attaches XML extensions through
 * the registered providers. A static timestamp shared by all calls separates consecutive rows that
 * have equal times, and any exception is logged and gives null.
 */
using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Xml;
using System;
using System.Data;

internal static class TelegramDataReader
{
    /// <summary>
    /// Adjusted ticks of the previously read row; -1 until a row is read. Kept across calls and
    /// readers.
    /// </summary>
    private static long lastTicks = -1;

    /// <summary>
    /// The ordinal order must match the RecordMapper constructor's parameters.
    /// </summary>
    public static RecordMapper MapColumns(IDataReader reader)
    {
        return new RecordMapper(reader.GetOrdinal(SBRTdbContents.COLNAME_ID),
                                reader.GetOrdinal(SBRTdbContents.COLNAME_TYPE),
                                reader.GetOrdinal(SBRTdbContents.COLNAME_TIMESTAMP),
                                reader.GetOrdinal(SBRTdbContents.COLNAME_EXTENSIONS),
                                reader.GetOrdinal(SBRTdbContents.COLNAME_ADDRESSES),
                                reader.GetOrdinal(SBRTdbContents.COLNAME_FLAGS),
                                reader.GetOrdinal(SBRTdbContents.COLNAME_TEXT));
    }

    public static ITelegram ReadTelegram(IDataReader reader, RecordMapper idxs)
    {
        ITelegram telegram = null;

        try
        {
            DateTime timestamp = Misc.ConvertFromUnixTimestamp(Convert.ToInt64(reader[idxs.Timestamp]), false);
            long ticks = timestamp.Ticks;
            int type = Convert.ToInt32(reader[idxs.Type]);
            int id = Convert.ToInt32(reader[idxs.Id]);
            // The column holds a signed integer (32 bit in MySQL, 64 bit in SQLite). The cast keeps
            // its low 32 bits, so a negative stored value turns into a uint with the high bit set.
            uint flags = unchecked((uint)Convert.ToInt64(reader[idxs.Flags]));
            // Only text and extensions fall back to an empty string, so a null address makes the
            // DTMF, FMS and POCSAG length checks throw and the row returns null.
            string RICs = reader[idxs.Addresses] as string;
            string text = reader[idxs.Text] as string;
            string plugins = reader[idxs.Extensions] as string;
            if (text == null) text = string.Empty;
            if (plugins == null) plugins = string.Empty;

            // One tick is 100 ns, so 10000 ticks move a duplicate by one millisecond: rows at T
            // and T become T and T+10000. Only the previous row is compared, and it is recorded
            // even when no telegram is built.
            if (ticks == lastTicks) ticks += 10000;
            lastTicks = ticks;

            flags = flags | (uint)TelegramFlags.TELEGRAM_FROMDB;

            switch (type)
            {
                case (int)TelegramType.ZVEI:
                    if (ZveiTelegram.IsAddressValid(RICs))
                        telegram = new ZveiTelegram(ticks, RICs, flags, id, null);
                    break;
                case (int)TelegramType.ZVEI_DTMF:
                    // The first five characters are the RIC, and a sixth, if present, is the DTMF
                    // part: "12345A" gives "12345" and "A".
                    if (RICs.Length > 4)
                    {
                        string RIC = RICs.Substring(0, 5);
                        string DTMF = RICs.Length >= 6 ? RICs.Substring(5, 1) : string.Empty;
                        if (ZveiDtmfTelegram.IsAddressValid(RIC, DTMF))
                            telegram = new ZveiDtmfTelegram(ticks, RIC, DTMF, flags, id, null);
                    }
                    break;
                case (int)TelegramType.FMS:
                    // The last two characters are hex digits for function and following, and the
                    // rest is the RIC: "ABCD1F" gives "ABCD", 1 and 15. A non-hex digit throws.
                    if (RICs.Length > 2)
                    {
                        string RIC = RICs.Substring(0, RICs.Length - 2);
                        byte FUNC = Convert.ToByte(RICs[RICs.Length - 2].ToString(), 16);
                        byte FOLLOWING = Convert.ToByte(RICs[RICs.Length - 1].ToString(), 16);
                        if (FmsTelegram.IsAddressValid(RIC, FUNC, FOLLOWING))
                            telegram = new FmsTelegram(ticks, RIC, FUNC, FOLLOWING, flags, id, text, null);
                    }
                    break;
                case (int)TelegramType.POCSAG:
                    // The last character is the function: "12345673" gives RIC "1234567" and FUNC
                    // "3".
                    if (RICs.Length > 1)
                    {
                        string RIC = RICs.Substring(0, RICs.Length - 1);
                        string FUNC = RICs[RICs.Length - 1].ToString();

                        if (PocsagTelegram.IsAddressValid(RIC, FUNC))
                            telegram = new PocsagTelegram(ticks, RIC, text, FUNC, flags, id, null);
                    }
                    break;
                default:
                    break;
            }

            if (plugins.Length > 0)
            {
                try
                {
                    // Content that starts with "<l" or "<k" is wrapped in a single root, so
                    // several top-level elements parse as its children.
                    if (plugins.Length > 3)
                    {
                        if (plugins[0] == '<' &&
                            (plugins[1] == 'l' || plugins[1] == 'k'))
                        {
                            plugins = "<merk>" + plugins + "</merk>";
                        }
                    }
                    FastXMLNode root = new FastXMLDocument(plugins).RootNode;
                    if (root != null)
                    {
                        foreach (FastXMLNode node in root.SubNodes)
                        {
                            ITelegramExtensionProvider provider;
                            // Nodes without a registered provider are skipped. Extensions are
                            // keyed by provider name, so a later node for the same provider
                            // replaces an earlier one.
                            if (TelegramExtensionManager.GetInstance().TryGetValue(node.Name, out provider))
                            {
                                ITelegramExtension extension = provider.FromXml(node);
                                telegram.Extensions[provider.Name] = extension;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, "TelegramConverter", "GetTelegram", "Exception while reading extensions. Extension string:\r\n" + plugins);
                    // Rethrowing lets the outer handler log again and return null rather than a
                    // telegram with partial extensions.
                    throw;
                }
            }
        }
        catch (Exception ex)
        {
            telegram = null;
            BosMonLog.WriteLine(LogSeverity.Error, "TelegramConverter", "GetTelegram", "Exception while reading telegram. Exception message:\r\n" + ex.Message + "\r\n" + ex.StackTrace);
        }
        return telegram;
    }
}
