/*
 * Holds one key string and one value string as public fields.
 */
using BosMon.Exceptions;
using BosMon.Extensions;

namespace BosMon.Data.Serialization
{
    public class BosMonXmlProperty
    {
        public string Key;

        public string Value;

        public BosMonXmlProperty(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
