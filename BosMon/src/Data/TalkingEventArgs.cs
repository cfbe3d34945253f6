using System;
namespace BosMon.Data
{
    /// <summary>
    /// <para>Event arguments that contain an <see cref="ITetraTalkingData"/> instance.</para>
    /// <para>The event arguments are fully immutable, but the <see cref="ITetraTalkingData"/> instance
    /// might not be thread-safe.</para>
    /// </summary>
    public class TalkingEventArgs : EventArgs
    {
        public ITetraTalkingData Data { get; }
        /// <summary>
        /// The data is not checked for null, so handlers may receive a null Data.
        /// </summary>
        public TalkingEventArgs(ITetraTalkingData data) => Data = data;
    }
}
