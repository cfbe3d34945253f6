/*
 * Read-only key-value pair used to declare configuration keys together with their default values.
 */
namespace BosMon.Prefs
{
    public class TKeyVal<T>
    {
        public readonly string Key;
        public readonly T      Val;
        public TKeyVal(string key, T val)
        {
            this.Key = key;
            this.Val = val;
        }
    }
}
