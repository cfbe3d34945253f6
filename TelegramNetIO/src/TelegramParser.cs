/*
 * Turns an incoming telegram, given either as a key/value map or as an XML string, into one of
 * four telegram objects. Both public methods walk the input once and recognise each field by its
 * key. They parse numeric fields with TryParse and record each field they find as a bit in a
 * TelegramFields value. They then settle the telegram's timestamp, possibly swapping it for a
 * unique one from the event processor, and compare the collected bits with the set that the type
 * code requires. The two methods share only the enum and keep identical rules, so a change to one
 * needs the same change in the other.
 */
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Xml;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds no fields, so every value a parse builds lives in the locals of that one call.
/// </summary>
internal static class TelegramParser
{
    /// <summary>
    /// Bit flags recording which fields were seen; the combined values are the fields each telegram
    /// kind requires.
    /// </summary>
    private enum TelegramFields
    {
        None = 0,
        Timestamp = 1,
        Address = 2,
        Type = 4,
        Flags = 8,
        /// <summary>
        /// Basic is Timestamp, Address, Type and Flags (1|2|4|8); ZVEI and ZVEI/DTMF telegrams need
        /// only these.
        /// </summary>
        Basic = 0xF,
        Message = 0x10,
        Extra = 0x20,
        /// <summary>
        /// Pocsag is 0x3F, that is Basic plus Message (0x10) and Extra (0x20).
        /// </summary>
        Pocsag = 0x3F,
        Status = 0x40,
        Info = 0x80,
        /// <summary>
        /// Fms is 0xCF, that is Basic plus Status (0x40) and Info (0x80), with no message or extra
        /// required.
        /// </summary>
        Fms = 0xCF,
        /// <summary>
        /// Data is recorded when seen but belongs to none of the required sets, so it never decides
        /// whether a telegram is accepted.
        /// </summary>
        Data = 0x100
    }

    /// <summary>
    /// Returns false if a numeric field does not parse, the type is unknown, or a field the type
    /// needs is missing; unknown keys are ignored.
    /// </summary>
    public static bool ParseFields(IDictionary<string, object> fields, int source, out ITelegram telegram, out long originalTimestamp)
    {
        // Each recognised field ORs its bit in, and a field seen twice sets the same bit again, so
        // found shows which fields appeared, not how often.
        TelegramFields found = TelegramFields.None;
        // Stays 0 if no timestamp field arrives, but Timestamp is part of every required set, so
        // no telegram is built with it.
        long ticks = 0L;
        string address = null;
        uint flags = 0u;
        string message = null;
        string extra = null;
        string data = null;
        int type = 0;
        byte status = 0;
        byte info = 0;
        // Both outputs are set before the try, so every false return leaves telegram null, and
        // originalTimestamp stays -1 unless the timestamp step below has already run.
        telegram = null;
        originalTimestamp = -1L;
        try
        {
            // Fields are read in the dictionary's enumeration order, and one field that fails to
            // parse ends the whole call with false, even if others were already read.
            foreach (KeyValuePair<string, object> field in fields)
            {
                // Every value is converted to text first, so a null value throws here, and that
                // exception is not caught below.
                string text = field.Value.ToString();
                string key = field.Key;
                if (key != null)
                {
                    // Keys are first grouped by length and first character, and then compared in
                    // full.
                    switch (key.Length)
                    {
                        // Two expected keys share length 7 and are told apart by their first
                        // character; any other 7-character key is skipped.
                        case 7:
                            switch (key[0])
                            {
                                default:
                                    continue;
                                case 'a':
                                    if (key != StringTable.wa(757341904))
                                    {
                                        continue;
                                    }
                                    address = field.Value.ToString();
                                    found |= TelegramFields.Address;
                                    continue;
                                case 'm':
                                    if (key != StringTable.wa(757341918))
                                    {
                                        continue;
                                    }
                                    message = text;
                                    found |= TelegramFields.Message;
                                    continue;
                            }
                        case 4:
                            switch (key[0])
                            {
                                default:
                                    continue;
                                case 't':
                                    if (key != StringTable.wa(757341900))
                                    {
                                        continue;
                                    }
                                    // A failed TryParse has already set type to 0, but the early
                                    // return means that value is never used.
                                    if (!int.TryParse(text, out type))
                                    {
                                        return false;
                                    }
                                    found |= TelegramFields.Type;
                                    continue;
                                case 'i':
                                    if (key != StringTable.wa(757341879))
                                    {
                                        continue;
                                    }
                                    // info is a byte, so text outside 0 to 255, such as 256 or -1,
                                    // fails the parse and rejects the telegram.
                                    if (!byte.TryParse(text, out info))
                                    {
                                        return false;
                                    }
                                    found |= TelegramFields.Info;
                                    continue;
                                case 'd':
                                    if (key != StringTable.wa(757341858))
                                    {
                                        continue;
                                    }
                                    data = text;
                                    found |= TelegramFields.Data;
                                    continue;
                            }
                        case 5:
                            if (key != StringTable.wa(757350258))
                            {
                                continue;
                            }
                            // flags must fit an unsigned 32-bit value, so a negative number such
                            // as -1 fails here and the call returns false.
                            if (!uint.TryParse(text, out flags))
                            {
                                return false;
                            }
                            found |= TelegramFields.Flags;
                            continue;
                        case 9:
                            if (key != StringTable.wa(757341869))
                            {
                                continue;
                            }
                            // A timestamp that is not numeric or does not fit a long returns
                            // false.
                            if (!long.TryParse(text, out var result))
                            {
                                return false;
                            }
                            // Values from 1 up to uint.MaxValue minus 1 are taken as seconds and
                            // scaled to milliseconds, for example 1500000000 becomes
                            // 1500000000000; larger values are already milliseconds.
                            if (result < uint.MaxValue && result > 0)
                            {
                                // The largest value scaled here, 4294967294 times 1000, is about
                                // 4.29e12, well inside the long range, so this multiplication
                                // cannot overflow. Zero and negative values are passed on
                                // unscaled.
                                result *= 1000;
                            }
                            // Only the DateTime ticks of the converted time are kept, and these
                            // are what the telegram constructors below receive.
                            ticks = Misc.ConvertFromUnixTimestampMilli(result, false).Ticks;
                            found |= TelegramFields.Timestamp;
                            continue;
                        case 8:
                            if (key != StringTable.wa(757341853))
                            {
                                continue;
                            }
                            extra = text;
                            found |= TelegramFields.Extra;
                            continue;
                        case 6:
                            {
                                if (key != StringTable.wa(757341836))
                                {
                                    continue;
                                }
                                // status is a byte as well, so the same 0 to 255 range applies,
                                // and any value outside it rejects the telegram.
                                if (!byte.TryParse(text, out status))
                                {
                                    return false;
                                }
                                found |= TelegramFields.Status;
                                continue;
                            }
                    }
                }
                continue;
            }
            // originalTimestamp is always -1 at this point, so only bit 0x10000000 of flags
            // decides. When it is clear, the sent time is kept as the original and the telegram
            // gets a unique local timestamp.
            if ((flags & 0x10000000u) == 0 && originalTimestamp <= 0)
            {
                originalTimestamp = ticks;
                // The unique timestamp is requested before the required-field checks, so it is
                // fetched even for telegrams rejected below, and on such a false return
                // originalTimestamp still holds the sent ticks.
                ticks = TelegramBridge.GetEventProcessor().GetUniqueTimestamp();
            }
            else
            {
                // When bit 0x10000000 is set, the sent timestamp is used as it is and is also
                // reported as the original.
                originalTimestamp = ticks;
            }
            // Type codes used here: 1 is ZVEI, 2 is FMS, 3 is POCSAG and 5 is ZVEI/DTMF. Any other
            // value falls through to return false.
            switch (type)
            {
                // Types 5 and 1 need only the Basic bits, so a message or extra field sent with
                // them is read but not used.
                case 5:
                    if ((found & TelegramFields.Basic) != TelegramFields.Basic)
                    {
                        return false;
                    }
                    // The data field is not part of Basic, so a ZVEI/DTMF telegram can be built
                    // with data left null.
                    telegram = new ZveiDtmfTelegram(ticks, address, data, flags, source, null);
                    return true;
                case 1:
                    if ((found & TelegramFields.Basic) != TelegramFields.Basic)
                    {
                        return false;
                    }
                    telegram = new ZveiTelegram(ticks, address, flags, source, null);
                    return true;
                case 2:
                    // FMS needs Status and Info but not Message, and message is passed on as null
                    // when no message field came.
                    if ((found & TelegramFields.Fms) != TelegramFields.Fms)
                    {
                        return false;
                    }
                    telegram = new FmsTelegram(ticks, address, status, info, flags, source, message, null);
                    return true;
                case 3:
                    // POCSAG is the only type that requires both Message and Extra, on top of the
                    // four Basic fields.
                    if ((found & TelegramFields.Pocsag) != TelegramFields.Pocsag)
                    {
                        return false;
                    }
                    telegram = new PocsagTelegram(ticks, address, message, extra, flags, source, null);
                    return true;
            }
        }
        catch (XmlException ex)
        {
            // Only XmlException is caught; it is logged at error level with its message appended,
            // and the method returns false. Exceptions of any other type reach the caller.
            BosMonLog.WriteLine(LogSeverity.Error, StringTable.wa(757350392), StringTable.wa(757342073), StringTable.wa(757342062) + ex.Message);
        }
        // Reached after a logged XmlException, or when type matched no case, including a type left
        // at 0 because no type field arrived.
        return false;
    }

    /// <summary>
    /// Same rules as ParseFields, but the fields are read from the child elements of a single root
    /// element with a fixed name.
    /// </summary>
    public static bool ParseXml(string xml, int source, out ITelegram telegram, out long originalTimestamp)
    {
        TelegramFields found = TelegramFields.None;
        long ticks = 0L;
        string address = null;
        uint flags = 0u;
        string message = null;
        FastXMLNode rootNode;
        string extra = null;
        string data = null;
        int type = 0;
        byte status = 0;
        byte info = 0;
        telegram = null;
        originalTimestamp = -1L;
        try
        {
            // Building the document happens inside the try, so if it throws an XmlException, the
            // catch below logs it and false is returned.
            rootNode = new FastXMLDocument(xml).RootNode;
            // A document whose root element has any other name is rejected before any field is
            // read.
            if (!(rootNode.Name == StringTable.wa(757350128)))
            {
                return false;
            }
            // Only direct children of the root are read. If a name appears twice, the later
            // element overwrites the earlier value, and a later one that fails to parse still
            // makes the call return false.
            foreach (FastXMLNode node in rootNode.SubNodes)
            {
                string name = node.Name;
                if (name != null)
                {
                    switch (name.Length)
                    {
                        case 7:
                            switch (name[0])
                            {
                                default:
                                    continue;
                                case 'a':
                                    if (name != StringTable.wa(757341904))
                                    {
                                        continue;
                                    }
                                    // There is no ToString call here, so if node.Value is null,
                                    // text fields store null and numeric TryParse calls return
                                    // false.
                                    address = node.Value;
                                    found |= TelegramFields.Address;
                                    continue;
                                case 'm':
                                    if (name != StringTable.wa(757341918))
                                    {
                                        continue;
                                    }
                                    message = node.Value;
                                    found |= TelegramFields.Message;
                                    continue;
                            }
                        case 4:
                            switch (name[0])
                            {
                                default:
                                    continue;
                                case 't':
                                    if (name != StringTable.wa(757341900))
                                    {
                                        continue;
                                    }
                                    // int.TryParse with its default style allows leading and
                                    // trailing white space, so an element holding " 3 " with
                                    // spaces around it still yields type 3.
                                    if (!int.TryParse(node.Value, out type))
                                    {
                                        return false;
                                    }
                                    found |= TelegramFields.Type;
                                    continue;
                                case 'i':
                                    if (name != StringTable.wa(757341879))
                                    {
                                        continue;
                                    }
                                    if (!byte.TryParse(node.Value, out info))
                                    {
                                        return false;
                                    }
                                    found |= TelegramFields.Info;
                                    continue;
                                case 'd':
                                    if (name != StringTable.wa(757341858))
                                    {
                                        continue;
                                    }
                                    data = node.Value;
                                    found |= TelegramFields.Data;
                                    continue;
                            }
                        case 5:
                            if (name != StringTable.wa(757350258))
                            {
                                continue;
                            }
                            if (!uint.TryParse(node.Value, out flags))
                            {
                                return false;
                            }
                            found |= TelegramFields.Flags;
                            continue;
                        case 9:
                            if (name != StringTable.wa(757341869))
                            {
                                continue;
                            }
                            if (!long.TryParse(node.Value, out var result))
                            {
                                return false;
                            }
                            // Applies the same seconds-to-milliseconds rule as ParseFields, so
                            // both input formats give the same ticks.
                            if (result < uint.MaxValue && result > 0)
                            {
                                result *= 1000;
                            }
                            ticks = Misc.ConvertFromUnixTimestampMilli(result, false).Ticks;
                            found |= TelegramFields.Timestamp;
                            continue;
                        case 8:
                            if (name != StringTable.wa(757341853))
                            {
                                continue;
                            }
                            extra = node.Value;
                            found |= TelegramFields.Extra;
                            continue;
                        case 6:
                            {
                                if (name != StringTable.wa(757341836))
                                {
                                    continue;
                                }
                                if (!byte.TryParse(node.Value, out status))
                                {
                                    return false;
                                }
                                found |= TelegramFields.Status;
                                continue;
                            }
                    }
                }
                continue;
            }
            // The timestamp choice works as in ParseFields, and here too originalTimestamp is
            // still -1.
            if ((flags & 0x10000000u) == 0 && originalTimestamp <= 0)
            {
                originalTimestamp = ticks;
                // As in ParseFields, the unique timestamp is fetched before the type checks, so a
                // rejected XML telegram also triggers this call.
                ticks = TelegramBridge.GetEventProcessor().GetUniqueTimestamp();
            }
            else
            {
                originalTimestamp = ticks;
            }
            // The required-field checks per type match ParseFields exactly, so a telegram is
            // accepted the same way whichever format it arrives in.
            switch (type)
            {
                case 5:
                    if ((found & TelegramFields.Basic) != TelegramFields.Basic)
                    {
                        return false;
                    }
                    telegram = new ZveiDtmfTelegram(ticks, address, data, flags, source, null);
                    return true;
                case 1:
                    if ((found & TelegramFields.Basic) != TelegramFields.Basic)
                    {
                        return false;
                    }
                    telegram = new ZveiTelegram(ticks, address, flags, source, null);
                    return true;
                case 2:
                    if ((found & TelegramFields.Fms) != TelegramFields.Fms)
                    {
                        return false;
                    }
                    telegram = new FmsTelegram(ticks, address, status, info, flags, source, message, null);
                    return true;
                case 3:
                    if ((found & TelegramFields.Pocsag) != TelegramFields.Pocsag)
                    {
                        return false;
                    }
                    telegram = new PocsagTelegram(ticks, address, message, extra, flags, source, null);
                    return true;
            }
        }
        catch (XmlException ex)
        {
            // Uses the same three table strings as ParseFields, so the log entry looks the same
            // whichever input format failed.
            BosMonLog.WriteLine(LogSeverity.Error, StringTable.wa(757350392), StringTable.wa(757342073), StringTable.wa(757342062) + ex.Message);
        }
        // Also reached when the root name matched but the type is missing or unknown.
        return false;
    }
}
