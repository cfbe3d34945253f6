/*
 * Search provider that also returns alarm keywords for a text and source string.
 */
using BosMon.Data.Keyword;

interface IKeywordSearchProvider : TelegramInformation.ISearchProvider
{
    IAlarmKeywords FindKeywords(string text, string source);
}
