using System;
using System.Collections.Generic;
using BosMon.Prefs;

namespace TelegramsEvents.Actions
{
    /// <summary>
    /// Base of the action providers: keeps the storage and plug-in that Init hands in.
    /// </summary>
    public abstract class ActionProvider : IDisposable
    {
        protected IBosMonConfigurationStorage Storage { get; private set; }

        protected TelegramsEventsPlugin EventsPlugin { get; private set; }

        public virtual void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
        {
            Storage = storage;
            EventsPlugin = plugin;
        }

        /// <summary>Settings are made, read and edited only once the alarm plug-in has attached the provider (Init).</summary>
        protected void ThrowExceptionIfNotInitialized()
        {
            if (EventsPlugin == null)
                throw new BosMon.Exceptions.BosMonIllegalStateException();
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// The action providers of all plug-ins; each adds its own before the alarm plug-in starts, which attaches them.
    /// </summary>
    public static class ActionProviders
    {
        private static readonly List<IActionProvider> s_providers = new List<IActionProvider>();

        /// <summary>The key of an action's section under which an alarm reads the id of the action's provider.</summary>
        public static readonly string ProviderIdKey = StringResolver.GetString(-1844668745);

        public static void Add(IActionProvider provider)
        {
            lock (s_providers)
            {
                // the alarm plug-in finds providers by id: one added again for an id (a restarted plug-in) replaces the earlier
                s_providers.RemoveAll(p => p.ActionId == provider.ActionId);
                s_providers.Add(provider);
            }
        }

        public static IActionProvider[] GetProviders()
        {
            lock (s_providers)
            {
                return s_providers.ToArray();
            }
        }
    }
}
