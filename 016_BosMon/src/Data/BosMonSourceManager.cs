using BosMon.Collections;
using System.ComponentModel;

namespace BosMon.Data
{
    /// <summary>
    /// Lifecycle state of a source: Starting lies between a start request and Running.
    /// </summary>
    public enum SourceState
    {
        Starting,
        Running,
        Stopped,
    }

    public interface ISourceObservableItem : BosMon.Collections.IObservableItem
    {
        int Id { get; }
    }

    /// <summary>
    /// Sources keyed by Id; IsEnabled is reported separately from the run state.
    /// </summary>
    public interface IWaveSource
    {
        int Id { get; }

        string Description { get; }

        void SourceStart();

        void SourceStop();

        SourceState SourceState { get; }

        bool IsEnabled { get; }
    }

}
