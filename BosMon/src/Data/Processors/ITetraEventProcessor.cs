using System;

namespace BosMon.Data.Processors
{
    /// <summary>
    /// TETRA sources and their talk events; each event has a pre event raised before it.
    /// </summary>
    public interface ITetraEventProcessor : IEventProcessor
    {
        ITetraSourceCollection Sources { get; }

        event EventHandler<TalkingEventArgs> TalkingPreBeginEvent;
        event EventHandler<TalkingEventArgs> TalkingBeginEvent;
        event EventHandler<TalkingEventArgs> TalkingPreUpdateEvent;
        event EventHandler<TalkingEventArgs> TalkingUpdateEvent;
        event EventHandler<TalkingEventArgs> TalkingPreEndEvent;
        event EventHandler<TalkingEventArgs> TalkingEndEvent;
    }
}
