/*
 * Maps byte codes to display text. Codes 32 to 126 map to their own character; other codes below
 * 128 map to lowercase hex text wrapped in two resource strings; codes of 128 and above return one
 * fixed fallback string.
 */
using System.Text.RegularExpressions;

internal sealed class CharacterTable : PelneNor.IPocsagTranslationTable
{
    private TranslationEntry[] entries = new TranslationEntry[128];
    private Regex pattern = new Regex(ResourceStrings.GetString(1302170963));

    public CharacterTable()
    {
        for (int i = 0; i < entries.Length; i++)
        {
            // Convert.ToString(i, 16) gives unpadded lowercase hex, e.g. 10 gives "a" and 127
            // gives "7f".
            string text = (i >= 32 && i <= 126) ? ((char)i).ToString() : ResourceStrings.GetString(1302170910) + System.Convert.ToString(i, 16) + ResourceStrings.GetString(1302170888);
            entries[i] = new TranslationEntry((byte)i, text);
        }
    }

    public string Get(byte a)
    {
        // Indices 0 to 127 hit the table and anything higher gets the fallback.
        if (a < entries.Length)
            return entries[a].text;

        return ResourceStrings.GetString(1302170691);
    }

    private struct TranslationEntry
    {
        public byte code;
        public string text;

        public TranslationEntry(byte a, string c)
        {
            this.code = a;
            this.text = c;
        }
    }
}
