using System.Collections.Generic;

namespace TelegramsEvents.EventSources
{
    /// <summary>
    /// The event source providers of all plug-ins; each adds its own before the alarm plug-in starts, which attaches them.
    /// </summary>
    public static class EventProviders
    {
        private static readonly List<IEventSourceProvider> s_providers = new List<IEventSourceProvider>();

        public static void Add(IEventSourceProvider provider)
        {
            lock (s_providers)
            {
                // the alarm plug-in finds providers by id: one added again for an id (a restarted plug-in) replaces the earlier
                s_providers.RemoveAll(p => p.SourceId == provider.SourceId);
                s_providers.Add(provider);
            }
        }

        public static IEventSourceProvider[] GetProviders()
        {
            lock (s_providers)
            {
                return s_providers.ToArray();
            }
        }
    }
}
