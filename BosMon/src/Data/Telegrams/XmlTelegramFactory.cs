/*
 * Parses XML text into telegram objects. The public TryFromXml overloads load the text into a
 * FastXMLDocument and pass each telegram node to InternalTryFromXml. InternalTryFromXml reads the
 * known child elements into locals, records each one it finds as a TelegramTags bit, and hands any
 * other element to a registered extension provider. The telegram type then decides which tags are
 * required and which constructor is used. Any failure, including an exception, becomes a false
 * return, and the list overloads then return an empty list.
 */
using System;
using System.Collections.Generic;
using BosMon.Utils;
using System.Data.SqlTypes;
using BosMon.Xml;

namespace BosMon.Data.Telegrams
{
    public static class XmlTelegramFactory
    {
        /// <summary>
        /// There is one bit per recognised element, so each required set below can be checked with
        /// a single mask comparison.
        /// </summary>
        [Flags()]
        private enum TelegramTags
        {
            None            = 0,
            Timestamp       = 0x00000001,
            Address         = 0x00000002,
            Type            = 0x00000004,
            Flags           = 0x00000008,
            Message         = 0x00000010,
            Function        = 0x00000020,
            Status          = 0x00000040,
            Info            = 0x00000080,
            Dtmf            = 0x00000100
        };

        /// <summary>
        /// ZVEI and ZVEI-DTMF need a timestamp, an address and a type; dtmf and flags are optional.
        /// </summary>
        private const TelegramTags NEEDED_ZVEI_TAGS     = TelegramTags.Timestamp      |
                                                          TelegramTags.Address        |
                                                          TelegramTags.Type;

        /// <summary>
        /// FMS also needs status and info, which supply the two status bytes passed to the
        /// constructor.
        /// </summary>
        private const TelegramTags NEEDED_FMS_TAGS      = TelegramTags.Timestamp      |
                                                          TelegramTags.Address        |
                                                          TelegramTags.Type           |
                                                          TelegramTags.Status         |
                                                          TelegramTags.Info;

        /// <summary>
        /// POCSAG also needs function, while message stays optional.
        /// </summary>
        private const TelegramTags NEEDED_POCSAG_TAGS   = TelegramTags.Timestamp      |
                                                          TelegramTags.Address        |
                                                          TelegramTags.Type           |
                                                          TelegramTags.Function;

        private static ITelegramExtensionManager GetExtensionsManager()
        {
            return TelegramExtensionManager.GetInstance();
        }

        public static bool TryFromXml( string data, int sourceId, out IEnumerable<ITelegram> telegrams, bool withExtensions, bool useOwnTimestamp = true )
        {
            // withExtensions true maps to null filters, so every registered extension is
            // evaluated. False passes an empty include list, which makes the default branch skip
            // all extension elements.
            if (withExtensions)
            {
                return TryFromXml(data, sourceId, out telegrams, null, null, useOwnTimestamp);
            }
            else
            {
                return TryFromXml(data, sourceId, out telegrams, new int[0], null, useOwnTimestamp);
            }
        }

        public static bool TryFromXml( string data, int sourceId, out IEnumerable<ITelegram> telegrams, int[] evaluateExtensionIds = null, int[] notEvaluateExtensionIds = null, bool useOwnTimestamp = true )
        {
            // tmp is also the out value, so clearing it on failure hands back an empty sequence
            // rather than a partial one.
            List<ITelegram> tmp = new List<ITelegram>();
            telegrams = tmp;
            try 
            {
                FastXMLDocument doc = new FastXMLDocument(data);
                FastXMLNode node = doc.RootNode;
                if (node.Name == "telegrams")
                {
                    ITelegram tc;
                    foreach (FastXMLNode sn in node.SubNodes)
                    {
                        // With useOwnTimestamp, each telegram gets its own value from
                        // Instance.Host.GetUniqueTimestamp, and that value overrides any timestamp
                        // element. Otherwise null is passed and the element's value is used.
                        if (InternalTryFromXml(sn, sourceId, out tc, evaluateExtensionIds, notEvaluateExtensionIds, useOwnTimestamp ? Instance.Host.GetUniqueTimestamp() : (long?)null))
                        {
                            tmp.Add(tc);
                        }
                        else
                        {
                            // One child that fails discards every telegram parsed before it.
                            tmp.Clear();
                            return false;
                        }
                    }
                    
                    return true;
                }
                else if (node.Name == "telegram")
                {
                    ITelegram tc;
                    if (InternalTryFromXml(node, sourceId, out tc, evaluateExtensionIds, notEvaluateExtensionIds, useOwnTimestamp ? Instance.Host.GetUniqueTimestamp() : (long?)null))
                    {
                        tmp.Add(tc);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                // Any root name other than "telegrams" or "telegram" is rejected.
                return false;
            }
            catch (Exception ) 
            {
                tmp.Clear();
                return false;
            }
        }

        public static bool TryFromXml(string data, int sourceId, out ITelegram telegram, bool withExtensions, bool useOwnTimestamp = true)
        {
            if (withExtensions)
            {
                return TryFromXml(data, sourceId, out telegram, null, null, useOwnTimestamp);
            }
            else
            {
                return TryFromXml(data, sourceId, out telegram, new int[0], null, useOwnTimestamp);
            }
        }

        public static bool TryFromXml( string data, int sourceId, out ITelegram telegram, int[] evaluateExtensionIds = null, int[] notEvaluateExtensionIds = null, bool useOwnTimestamp = true )
        {
            try
            {
                FastXMLDocument doc = new FastXMLDocument(data);
                FastXMLNode node = doc.RootNode;
                // Unlike the list overload, this one does not check the root element's name; the
                // root itself is read as a telegram.
                return InternalTryFromXml(node, sourceId, out telegram, evaluateExtensionIds, notEvaluateExtensionIds, useOwnTimestamp ? Instance.Host.GetUniqueTimestamp() : (long?)null);
            }
            catch (Exception)
            {
                telegram = null;
                return false;
            }
        }

        private static bool InternalTryFromXml( FastXMLNode rootNode, int sourceId, out ITelegram telegram, int[] evaluateExtensionIds, int[] notEvaluateExtensionIds, long? timestamp )
        {
            telegram = null;
            TelegramExtensionsCollection tc = null;

            // foundTags gathers a bit for each element seen, and the required mask for the type is
            // tested after the loop.
            TelegramTags foundTags      = TelegramTags.None;
            string       address        = null;
            string       message        = null;
            string       function       = null;
            string       dtmf           = null;
            long         initTimestamp  = 0;
            int          type           = 0;
            uint         flags          = 0;
            byte         statBtv        = 0;
            byte         statTei        = 0;

            // A timestamp supplied by the caller counts as present from the start, so a missing
            // timestamp element does not fail the required-tag check.
            if (timestamp != null)
            {
                foundTags |= TelegramTags.Timestamp;
            }

            foreach (FastXMLNode sn in rootNode.SubNodes)
            {
                switch (sn.Name)
                {
                    case "address":
                        address = sn.Value;
                        foundTags |= TelegramTags.Address;
                        break;

                    case "type":

                        // Values longer than two characters are read as type names, and an unknown
                        // name fails at once. Shorter values are parsed as a numeric type id; for
                        // example "1" gives TYPE_ZVEI.
                        if (sn.Value.Length > 2)
                        {
                            if (sn.Value.Equals("fms"))
                            {
                                type = FmsTelegram.TYPE_FMS;
                            }
                            else if (sn.Value.Equals("pocsag"))
                            {
                                type = PocsagTelegram.TYPE_POCSAG;
                            }
                            else if (sn.Value.Equals("zvei"))
                            {
                                type = ZveiTelegram.TYPE_ZVEI;
                            }
                            else if (sn.Value.Equals("zveidtmf"))
                            {
                                type = ZveiDtmfTelegram.TYPE_ZVEIDTMF;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // A numeric id that no case of the type switch below handles fails
                            // there, in its default branch.
                            if (!Int32.TryParse(sn.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out type ))
                            {
                                return false;
                            }
                        }

                        foundTags |= TelegramTags.Type;
                        break;

                    case "flags":
                        if (!UInt32.TryParse(sn.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out flags))
                        {
                            return false;
                        }
                        foundTags |= TelegramTags.Flags;
                        break;

                    case "timestamp":
                        if (!Int64.TryParse(sn.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out initTimestamp))
                        {
                            return false;
                        }
                        // Values from 1 up to just below UInt32.MaxValue are treated as Unix
                        // seconds and scaled to milliseconds, so 1000 becomes 1000000. Larger
                        // values are taken as milliseconds already, and zero or negative values
                        // are passed on unscaled.
                        if (initTimestamp < UInt32.MaxValue && initTimestamp > 0)
                        {
                            initTimestamp *= 1000;
                        }
                        DateTime ut = Misc.ConvertFromUnixTimestampMilli(initTimestamp, false);
                        // Stored as DateTime ticks, which is the form passed on to the
                        // constructors as foundTime.
                        initTimestamp = ut.Ticks;
                        foundTags |= TelegramTags.Timestamp;
                        break;

                    case "message":
                        message = sn.Value;
                        foundTags |= TelegramTags.Message;
                        break;

                    case "function":
                        function = sn.Value;
                        foundTags |= TelegramTags.Function;
                        break;

                    case "status":                        
                        // Byte.TryParse rejects anything outside 0..255, so a status of 256 fails
                        // the whole telegram; info is handled the same way.
                        if (!Byte.TryParse(sn.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out statBtv ))
                        {
                            return false;
                        }
                        foundTags |= TelegramTags.Status;
                        break;

                    case "info":
                        if (!Byte.TryParse(sn.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out statTei ))
                        {
                            return false;
                        }
                        foundTags |= TelegramTags.Info;
                        break;

                    case "dtmf":
                        dtmf = sn.Value;
                        foundTags |= TelegramTags.Dtmf;
                        break;

                    default:
                        // An empty include list turns extensions off: unrecognised elements are
                        // ignored without asking the manager.
                        if (evaluateExtensionIds != null && evaluateExtensionIds.Length == 0)
                        {
                            break;
                        }

                        ITelegramExtensionProvider provider;
                        // Elements that have no registered provider are ignored.
                        if (GetExtensionsManager().TryGetValue(sn.Name, out provider))
                        {
                            // The provider's manager index serves both as the key for the filters
                            // and as the slot in the collection.
                            int extIdx = GetExtensionsManager().GetIndex(provider.Name);
                            // A non-null include list admits only the indexes it lists, and the
                            // exclude list then removes its own indexes. If both are null, every
                            // extension is evaluated.
                            if (evaluateExtensionIds != null && Array.IndexOf(evaluateExtensionIds, extIdx) < 0)
                            {
                                break;
                            }
                            if (notEvaluateExtensionIds != null && Array.IndexOf(notEvaluateExtensionIds, extIdx) >= 0)
                            {
                                break;
                            }

                            // If the provider returns null, the slot stays empty.
                            ITelegramExtension extension = provider.FromXml(sn);
                            if (extension != null)
                            {
                                if (tc == null)
                                {
                                    // The collection is created only when the first extension is
                                    // parsed, and its size comes from the manager's extension
                                    // count.
                                    tc = new TelegramExtensionsCollection();
                                }
                                // A second element for the same extension overwrites the first
                                // one.
                                tc[extIdx] = extension;
                            }
                        }                        
                        break;
                }
            }

            // This runs after the loop, so a caller-supplied timestamp always replaces one parsed
            // from an element.
            if (timestamp != null)
            {
                foundTags |= TelegramTags.Timestamp;
                initTimestamp = timestamp.Value;
            }

            // A missing type element leaves type at 0, which, like any unknown id, reaches default
            // and fails.
            switch ( type )
            {
                case ZveiDtmfTelegram.TYPE_ZVEIDTMF:
                    if ((foundTags & NEEDED_ZVEI_TAGS) != NEEDED_ZVEI_TAGS)
                    {
                        return false;
                    }
                    // The constructors throw when the address is invalid; the exception reaches
                    // the catch block of the public overload.
                    telegram = new ZveiDtmfTelegram(initTimestamp, address, dtmf, flags, sourceId, null);
                    break;


                case ZveiTelegram.TYPE_ZVEI:
                    if ((foundTags & NEEDED_ZVEI_TAGS) != NEEDED_ZVEI_TAGS)
                    {
                        return false;
                    }
                    telegram = new ZveiTelegram(initTimestamp, address, flags, sourceId, null);
                    break;

                case FmsTelegram.TYPE_FMS:
                    if ((foundTags & NEEDED_FMS_TAGS) != NEEDED_FMS_TAGS)
                    {
                        return false;
                    }
                    if (!String.IsNullOrEmpty(message))
                    {
                        // The bit is ORed in, so any flags parsed from the XML are kept.
                        flags |= 0x00000002;
                    }
                    telegram = new FmsTelegram(initTimestamp, address, statBtv, statTei, flags, sourceId, message, null);
                    break;

                case PocsagTelegram.TYPE_POCSAG:
                    if ((foundTags & NEEDED_POCSAG_TAGS) != NEEDED_POCSAG_TAGS)
                    {
                        return false;
                    }
                    telegram = new PocsagTelegram(initTimestamp, address, message, function, flags, sourceId, null);
                    break;

                default:
                    return false;
            }
            
            // Each non-null slot is copied into the new telegram's Extensions at the same manager
            // index it was parsed into.
            if (tc != null)
            {
                for (int i = 0; i < tc.Count; i++)
                {
                    if (tc[i] != null)
                    {
                        telegram.Extensions[i] = tc[i];
                    }
                }
            }
            return true;
        }
    }
}
