using System.Threading;
using System.Threading.Tasks;

using BosMon.Data.Telegrams;

namespace TelegramStorage.Cache
{
    /// <summary>
    /// The telegram cache other parts read: the store the storage plug-in has set (memory or
    /// database). Until one is set (cache mode "none", or the plug-in not started) a Get finds
    /// nothing.
    /// </summary>
    public static class TelegramCache
    {
        private static volatile ICachedMessageLoader s_loader;

        /// <summary>
        /// Oldest first (ASCENDING and its other names) or newest first (DESC, FROM_END).
        /// </summary>
        public enum ORDER
        {
            ASCENDING,
            DESC,
            Ascending = ASCENDING,
            FROM_BEGIN = ASCENDING,
            FROM_BEGINNING = ASCENDING,
            FROM_END = DESC
        }

        /// <summary>Takes one telegram; returns false to end the walk.</summary>
        public delegate Task<bool> GetCallbackAsync(ITelegram telegram, CancellationToken cancellationToken);

        /// <summary>The latest <paramref name="num"/> telegrams of the given sources (null: all).</summary>
        public static Task GetAsync(int num, int[] srcIds, ORDER order, GetCallbackAsync cb, CancellationToken cancellationToken)
        {
            ICachedMessageLoader loader = s_loader;
            return loader != null ? loader.FetchPagesAsync(num, srcIds, order, cb, cancellationToken) : Task.CompletedTask;
        }

        /// <summary>The telegrams since <paramref name="since"/> (DateTime ticks) of the given sources (null: all).</summary>
        public static Task GetAsync(long since, int[] srcIds, ORDER order, GetCallbackAsync cb, CancellationToken cancellationToken)
        {
            ICachedMessageLoader loader = s_loader;
            return loader != null ? loader.FetchPagesAsync(since, srcIds, order, cb, cancellationToken) : Task.CompletedTask;
        }

        /// <summary>As GetAsync(num, ...), handing on only the telegrams of one type and address.</summary>
        public static Task GetAsync(int num, ORDER order, GetCallbackAsync cb, CancellationToken cancellationToken, int[] srcIds, int telegramType, string address)
        {
            return GetAsync(num, srcIds, order, Matching(cb, telegramType, address), cancellationToken);
        }

        /// <summary>As GetAsync(since, ...), handing on only the telegrams of one type and address.</summary>
        public static Task GetAsync(long since, ORDER order, GetCallbackAsync cb, CancellationToken cancellationToken, int[] srcIds, int telegramType, string address)
        {
            return GetAsync(since, srcIds, order, Matching(cb, telegramType, address), cancellationToken);
        }

        private static GetCallbackAsync Matching(GetCallbackAsync cb, int telegramType, string address)
        {
            return (telegram, token) => telegram.Type == telegramType && telegram.Address == address ? cb(telegram, token) : Task.FromResult(true);
        }

        /// <summary>Sets the store the cache reads (null: none).</summary>
        internal static void SetApiCacheForTelegrams(ICachedMessageLoader loader)
        {
            s_loader = loader;
        }
    }
}
