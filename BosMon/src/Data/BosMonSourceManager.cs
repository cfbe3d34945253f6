/*
 * Defines the five source states, each with alias names that share its value, plus interfaces for
 * an observable source with an id and for a startable wave source. Because aliases equal their
 * base value, a switch on Running also matches Started, Online and the rest.
 */
using BosMon.Collections;
using System.ComponentModel;

namespace BosMon.Data
{
    public enum SourceState
    {
        Starting,
        Running,
        Stopped,
        /// <summary>
        /// the source failed; it is not running
        /// </summary>
        Error,
        /// <summary>
        /// the source cannot tell its state
        /// </summary>
        Unknown,
        // names callers use for the same states
        eStarting = Starting, Connecting = Starting, Initializing = Starting, LookingForSignal = Starting,
        /// <summary>
        /// Enum.ToString on a value shared by several names may return any of those names, so do
        /// not rely on the text of an aliased state.
        /// </summary>
        eRunning = Running, Started = Running, SOURCE_STARTED = Running, Active = Running, ACTIVE = Running, ENABLED = Running, Connected = Running,
        Online = Running, Up = Running, OK = Running, Normal = Running, Ready = Running, Available = Running, Listening = Running, Loggedin = Running,
        eStopped = Stopped, Inactive = Stopped, Disabled = Stopped, DISABLED = Stopped, Disconnected = Stopped, Offline = Stopped, Down = Stopped,
        Unavailable = Stopped, NotListening = Stopped,
        /// <summary>
        /// IDLE counts as Stopped, SYNCING as Starting and IN_SYNC as Running.
        /// </summary>
        IDLE = Stopped, SYNCING = Starting, IN_SYNC = Running,
    }

    /// <summary>
    /// Adds an integer Id to the observable-item change event.
    /// </summary>
    public interface ISourceObservableItem : BosMon.Collections.IObservableItem
    {
        int Id { get; }
    }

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
