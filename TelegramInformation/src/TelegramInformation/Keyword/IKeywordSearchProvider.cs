/*
 * Declares a lookup that returns alarm keywords for a short and a full keyword.
 */
namespace TelegramInformation.Keyword
{
    using BosMon.Data.Keyword;


    internal interface IKeywordSearchProvider : ISearchProvider
    {
        IAlarmKeywords Search(string shortKeyword, string fullKeyword);
    }
}
