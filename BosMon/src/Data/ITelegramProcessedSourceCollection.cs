/*
 * Looks up processed telegram sources by id, through TryGetValue or the indexer, or copies all of
 * them.
 */
namespace BosMon.Data
{
    public interface ITelegramProcessedSourceCollection
    {
        bool TryGetValue(int id, out ITelegramProcessedSource source);

        ITelegramProcessedSource this[int id] { get; }

        ITelegramProcessedSource[] ToArray();
    }
}
