using BosMon.Collections;

namespace BosMon.Data
{
    /// <summary>
    /// Read-only of ITelegramSource
    /// </summary>
    public interface ITelegramProcessedSource : IObservableItem
    {
        int SourceId { get; }
        string SourceDescription { get; }
    }
}
