using System.Threading;
using System.Threading.Tasks;

using TelegramStorage.Cache;

/// <summary>
/// A store the telegram cache reads from: the memory buffer (TelegramBuffer) or the database
/// (SqlTelegramStore). Each fetch hands the telegrams one by one to the callback until it returns
/// false.
/// </summary>
internal interface ICachedMessageLoader
{
    /// <summary>At most <paramref name="count"/> of the latest telegrams.</summary>
    Task FetchPagesAsync(int count, int[] srcIds, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync callback, CancellationToken cancellationToken);

    /// <summary>The telegrams from <paramref name="since"/> (DateTime ticks) on.</summary>
    Task FetchPagesAsync(long since, int[] srcIds, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync callback, CancellationToken cancellationToken);

    int GetTotalCount();
}
