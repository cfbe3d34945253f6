/*
 * One keyword-to-text pair, stored exactly as given, without trimming or null checks.
 */
using BosMon.Data.Keyword;

namespace TelegramInformation.Keyword
{
    internal class AlarmKeywordItem
    {
        public string Keyword;
        public string Text;

        public AlarmKeywordItem(string keyword, string text)
        {
            Keyword = keyword;
            Text = text;
        }
    }
}
