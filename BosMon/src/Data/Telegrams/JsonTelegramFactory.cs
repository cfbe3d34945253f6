using System;
using System.Collections.Generic;
using System.Globalization;
using BosMon.Utils;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Builds a telegram from its JSON object (the members a telegram writes: address, type, flags,
    /// timestamp in Unix milliseconds, message, function, status, info, dtmf, and its extensions by
    /// name), as <see cref="XmlTelegramFactory"/> does from XML.
    /// </summary>
    public static class JsonTelegramFactory
    {
        public static bool TryFromJson(JsonObject json, int sourceId, out ITelegram telegram, int[] evaluateExtensionIds = null, int[] notEvaluateExtensionIds = null, bool useOwnTimestamp = true)
        {
            telegram = null;
            try
            {
                return InternalTryFromJson(json, sourceId, out telegram, evaluateExtensionIds, notEvaluateExtensionIds, useOwnTimestamp);
            }
            catch (Exception)
            {
                telegram = null;
                return false;
            }
        }

        public static bool TryFromJson(string data, int sourceId, out ITelegram telegram, bool withExtensions, bool useOwnTimestamp = true)
        {
            telegram = null;
            try
            {
                return TryFromJson(SimpleJson.DeserializeObject<JsonObject>(data), sourceId, out telegram, withExtensions ? null : new int[0], null, useOwnTimestamp);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Several telegrams: a JSON array of telegram objects, an object whose "telegrams" member is
        /// such an array, an object with one "telegram", or one telegram object. All or nothing: one bad
        /// telegram leaves the sequence empty.
        /// </summary>
        public static bool TryFromJson(string data, int sourceId, out IEnumerable<ITelegram> telegrams, int[] evaluateExtensionIds = null, int[] notEvaluateExtensionIds = null, bool useOwnTimestamp = true)
        {
            List<ITelegram> list = new List<ITelegram>();
            telegrams = list;
            try
            {
                object root = SimpleJson.DeserializeObject(data);
                JsonObject rootObject = root as JsonObject;
                object members;
                if (rootObject != null && rootObject.TryGetValue("telegrams", out members))
                    root = members;
                else if (rootObject != null && rootObject.TryGetValue("telegram", out members))
                    root = members;
                IEnumerable<object> items = root is JsonArray array ? (IEnumerable<object>)array : new[] { root };
                foreach (object item in items)
                {
                    ITelegram telegram;
                    if (!(item is JsonObject json) || !TryFromJson(json, sourceId, out telegram, evaluateExtensionIds, notEvaluateExtensionIds, useOwnTimestamp))
                    {
                        list.Clear();
                        return false;
                    }
                    list.Add(telegram);
                }
                return list.Count > 0;
            }
            catch (Exception)
            {
                list.Clear();
                return false;
            }
        }

        private static bool InternalTryFromJson(JsonObject json, int sourceId, out ITelegram telegram, int[] evaluateExtensionIds, int[] notEvaluateExtensionIds, bool useOwnTimestamp)
        {
            telegram = null;
            string address = null, message = null, function = null, dtmf = null;
            long timestamp = 0;
            int type = 0;
            uint flags = 0;
            byte status = 0, info = 0;
            bool hasAddress = false, hasType = false, hasTimestamp = useOwnTimestamp, hasStatus = false, hasInfo = false, hasFunction = false;
            TelegramExtensionsCollection extensions = null;

            foreach (KeyValuePair<string, object> pair in json)
            {
                string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                switch (pair.Key)
                {
                    case "address": address = value; hasAddress = true; break;
                    case "type":
                        switch (value)
                        {
                            case "zvei": type = 1; break;
                            case "fms": type = 2; break;
                            case "pocsag": type = 3; break;
                            case "zveidtmf": type = 5; break;
                            default: if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out type)) return false; break;
                        }
                        hasType = true;
                        break;
                    case "flags": if (!uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out flags)) return false; break;
                    case "timestamp":
                        if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out timestamp)) return false;
                        timestamp = Misc.ConvertFromUnixTimestampMilli(timestamp, false).Ticks;
                        hasTimestamp = true;
                        break;
                    case "message": message = value; break;
                    case "function": function = value; hasFunction = true; break;
                    case "status": if (!byte.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out status)) return false; hasStatus = true; break;
                    case "info": if (!byte.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out info)) return false; hasInfo = true; break;
                    case "dtmf": dtmf = value; break;
                    default:
                        JsonObject extensionJson = pair.Value as JsonObject;
                        if (extensionJson == null || (evaluateExtensionIds != null && evaluateExtensionIds.Length == 0))
                            break;
                        ITelegramExtensionProvider provider;
                        if (TelegramExtensionManager.GetInstance().TryGetValue(pair.Key, out provider))
                        {
                            int index = TelegramExtensionManager.GetInstance().GetIndex(provider.Name);
                            if ((evaluateExtensionIds != null && Array.IndexOf(evaluateExtensionIds, index) < 0)
                                || (notEvaluateExtensionIds != null && Array.IndexOf(notEvaluateExtensionIds, index) >= 0))
                                break;
                            ITelegramExtension extension = provider.FromJson(extensionJson);
                            if (extension != null)
                            {
                                if (extensions == null)
                                    extensions = new TelegramExtensionsCollection();
                                extensions[index] = extension;
                            }
                        }
                        break;
                }
            }

            if (useOwnTimestamp)
                timestamp = Instance.Host.GetUniqueTimestamp();
            if (!hasAddress || !hasType || !hasTimestamp)
                return false;

            switch (type)
            {
                case ZveiTelegram.TYPE_ZVEI: telegram = new ZveiTelegram(timestamp, address, flags, sourceId, null); break;
                case ZveiDtmfTelegram.TYPE_ZVEIDTMF: telegram = new ZveiDtmfTelegram(timestamp, address, dtmf, flags, sourceId, null); break;
                case FmsTelegram.TYPE_FMS:
                    if (!hasStatus || !hasInfo)
                        return false;
                    if (!string.IsNullOrEmpty(message))
                        flags |= 0x00000002;
                    telegram = new FmsTelegram(timestamp, address, status, info, flags, sourceId, message, null);
                    break;
                case PocsagTelegram.TYPE_POCSAG:
                    if (!hasFunction)
                        return false;
                    telegram = new PocsagTelegram(timestamp, address, message, function, flags, sourceId, null);
                    break;
                default:
                    return false;
            }

            if (extensions != null)
                for (int i = 0; i < extensions.Count; i++)
                    if (extensions[i] != null)
                        telegram.Extensions[i] = extensions[i];
            return true;
        }
    }
}
