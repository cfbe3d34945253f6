/*
 * A telegram source with an id and a change event from ISourceObservableItem, plus a description,
 * its input provider, start and stop, an enabled flag and a state.
 */
using BosMon.Collections;
using BosMon.DBManagement;
using BosMon.Exceptions;
namespace BosMon.Data
{
    /// <summary>
    /// Source of incoming telegrams (messages)
    /// </summary>
    public interface ITelegramSource : ISourceObservableItem
    {
        string SourceDescription { get; }
        ITelegramInputProvider Provider { get; }
        void SourceStart();
        void SourceStop();
        bool IsSourceEnabled { get; }
        SourceState SourceState { get; }
    }
}
