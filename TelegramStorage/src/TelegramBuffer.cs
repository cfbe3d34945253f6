using BosMon.Data.Telegrams;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using ORDER = TelegramStorage.Cache.TelegramCache.ORDER;
using GetCallbackAsync = TelegramStorage.Cache.TelegramCache.GetCallbackAsync;

/// <summary>
/// Кеш телеграмм
/// </summary>
internal sealed class TelegramBuffer : ICachedMessageLoader
{
    // размер кеша
    private int CacheMaxSize;

    /// <summary>
    /// The count of 1 makes the semaphore act as an async-capable mutex around TelegramList.
    /// </summary>
    private SemaphoreSlim TelegramListCompetition = new SemaphoreSlim(1, 1);

    // кеш телеграмм
    private LinkedList<ITelegram> TelegramList = new LinkedList<ITelegram>();

    /// <summary>
    /// Создать кеш телеграмм
    /// </summary>
    /// <param name="Monitor">монитор</param>
    /// <param name="InitialCacheSize">начальный размер кеша</param>
    public TelegramBuffer(TelegramMonitor Monitor, int InitialCacheSize)
    {
        // The cache holds at most this many messages, and Add trims down to it after every insert.
        CacheMaxSize = InitialCacheSize;
    }

    /// <summary>
    /// Добавить телеграмму в кеш
    /// </summary>
    /// <param name="Telegram">телеграмма</param>
    public void Add(ITelegram Telegram)
    {
        // клонируем чтобы не было связности
        ITelegram newTelegram = (ITelegram)((ICloneable)Telegram).Clone();

        // ставим флаг
        newTelegram.Flags |= 0x10000000u;

        TelegramListCompetition.Wait();
        try
        {

            // ITM-ки добавляются в начало, поэтому тот случай, когда подвинутые телеграммы идут раньше (или не идут вовсе),
            // обрабатывается легко.
            if (TelegramList.Count == 0 || TelegramList.First.Value.Timestamp <= newTelegram.Timestamp)
            {
                // An empty list, or a message at least as new as the head, goes in front.
                // Newest-first order keeps this the common, constant-time case.
                TelegramList.AddFirst(newTelegram);
            }
            else
            {
                // первая телеграмма - более свежая
                LinkedListNode<ITelegram> toAdd = TelegramList.First;

                // тем не менее, сдвигаться тоже нужно не только первый раз
                while (toAdd.Next != null && toAdd.Next.Value.Timestamp > newTelegram.Timestamp)
                    toAdd = toAdd.Next;

                // Walk past every node newer than the new one, so the list stays ordered newest
                // first even when messages arrive out of order. Equal timestamps stop the walk, so
                // the new one goes ahead of existing messages with the same time.
                TelegramList.AddAfter(toAdd, newTelegram);
            }

            // если размер превышен - удаляем старое
            while (TelegramList.Count > CacheMaxSize)
            {
                // Trimming from the tail drops the oldest messages. It runs after insertion, so a
                // message older than everything in a full cache is added and then removed at once.
                TelegramList.RemoveLast();
            }
        }
        finally
        {
            TelegramListCompetition.Release();
        }

    }

    /// <summary>
    /// Получить текущий размер кеша
    /// </summary>
    public int GetCapacity()
    {
        return CacheMaxSize;
    }

    /// <summary>
    /// Установить размер кеша
    /// </summary>
    public void SetCapacity(int NewCacheSize)
    {
        // The new limit is stored first, so later Add calls trim to it as well.
        CacheMaxSize = NewCacheSize;

        TelegramListCompetition.Wait();
        try
        {
            while (TelegramList.Count > NewCacheSize)
            {
                // Existing messages are trimmed from the oldest end down to the new size.
                TelegramList.RemoveLast();
            }
        }
        finally
        {
            TelegramListCompetition.Release();
        }
    }

    /// <summary>
    /// Асинхронный метод для получения телеграмм более новых, чем указанная (TimeStamp).
    /// </summary>
    /// <param name="TimeStamp">временная метка</param>
    /// <param name="SrcIds">идентификаторы интересующих источников</param>
    /// <param name="Order">порядок сортировки</param>
    /// <param name="Callback">обработчик, который получает на вход ITelegram и возвращает, продолжать ли перебор или нет</param>
    /// <param name="cancell">cancellation token</param>
    /// <returns></returns>
    public async Task FetchPagesAsync(long TimeStamp, int[] SrcIds, ORDER Order, GetCallbackAsync Callback, CancellationToken cancell)
    {
        // Holds the semaphore for the whole scan, including every awaited callback, so Add waits
        // until the callback finishes or stops the scan.
        await TelegramListCompetition.WaitAsync().ConfigureAwait(false);
        try
        {
            // предполагается консистентная вставка
            // поэтому можно не искать полностью - все новые телеграммы идут перед более старыми
            // можно искать с конца

            LinkedListNode<ITelegram> current;
            if (Order == ORDER.ASCENDING)
            {
                // ищем самую новую с конца
                current = TelegramList.Last;

                // The list is ordered newest first, so walking back from the tail skips the older
                // messages. The first node at or after TimeStamp starts the scan, and every node
                // before it is newer.
                while (current != null && current.Value.Timestamp < TimeStamp)
                    current = current.Previous;

                // для ASCENDING извлекаем их в обратном порядке
                while (current != null)
                {
                    // A null SrcIds means every source is accepted.
                    if (SrcIds == null || Array.IndexOf(SrcIds, current.Value.SourceId) >= 0)
                    {
                        // A false result from the callback ends the scan at once.
                        if (!await Callback(current.Value, cancell).ConfigureAwait(false))
                            break;
                    }
                    current = current.Previous;
                }
            }
            else
            {
                current = TelegramList.First;

                // Newest first means this loop stops at the first message not newer than
                // TimeStamp. Here an equal timestamp is left out, while the ASCENDING branch
                // includes it.
                while (current != null && current.Value.Timestamp > TimeStamp)
                {
                    if (SrcIds == null || Array.IndexOf(SrcIds, current.Value.SourceId) >= 0)
                    {
                        if (!await Callback(current.Value, cancell).ConfigureAwait(false))
                            break;
                    }
                    current = current.Next;
                }
            }
        }
        finally
        {
            TelegramListCompetition.Release();
        }
    }

    /// <summary>
    /// Асинхронный метод для получения подмножества телеграмм из кеша. Вызывает обработчик для
    /// обработки полученных телеграмм, не возвращая их вообще.
    /// </summary>
    /// <param name="Count">кол-во просматриваемых телеграмм</param>
    /// <param name="SrcIds">идентификаторы интересующих источников (если null, то все)</param>
    /// <param name="Order">порядок сортировки</param>
    /// <param name="Callback">обработчик, который получает на вход ITelegram и возвращает, продолжать ли перебор или нет</param>
    /// <param name="cancell">cancellation token</param>
    /// <returns></returns>
    public async Task FetchPagesAsync(int Count, int[] SrcIds, ORDER Order, GetCallbackAsync Callback, CancellationToken cancell)
    {
        await TelegramListCompetition.WaitAsync().ConfigureAwait(false);
        try
        {
            if (Order == ORDER.ASCENDING)
            {
                int i = 0;

                // Count limits how many nodes are examined, not how many match. With Count 10 and
                // 3 matching nodes among the first 10, only 3 are passed to the callback.
                List<ITelegram> toParse = new List<ITelegram>(Count);

                var current = TelegramList.First;
                while (current != null && i < Count)
                {
                    if (SrcIds == null || SrcIds.Contains(current.Value.SourceId))
                    {
                        toParse.Add(current.Value);
                    }
                    current = current.Next;
                    // Counts every visited node, including those skipped by the source filter.
                    i++;
                }

                // телеграммы вставляются в начало списка, а так как для сортировки
                // по возрастанию их требуется выдавать в обратном порядке...
                i = toParse.Count - 1;
                // Replays the collected newest-first slice from its end, so the callback gets
                // these messages oldest first.
                while (i >= 0)
                {
                    if (!await Callback(toParse[i], cancell).ConfigureAwait(false))
                        break;
                    --i;
                }
            }
            else  // DESCENDING
            {
                int i = 0;

                var current = TelegramList.First;

                while (current != null && i < Count)
                {
                    if (SrcIds == null || SrcIds.Contains(current.Value.SourceId))
                    {
                        if (!await Callback(current.Value, cancell).ConfigureAwait(false))
                            break;
                    }

                    current = current.Next;
                    i++;
                }
            }
        }
        finally
        {
            TelegramListCompetition.Release();
        }
    }

    /// <summary>
    /// Синхронный метод для получения телеграмм из кеша
    /// </summary>
    /// <param name="Count">кол-во запрашиваемых телеграмм</param>
    /// <param name="Order">порядок сортировки</param>
    /// <returns>массив телеграмм</returns>
    public ITelegram[] TakeLatest(int Count, ORDER Order)
    {
        TelegramListCompetition.Wait();
        try
        {
            // The array is sized to min(Count, cached count). With Count 50 and 20 cached, the
            // array holds 20 and the loop ends when it runs out of nodes.
            ITelegram[] telegramList = new ITelegram[Count < TelegramList.Count ? Count : TelegramList.Count];

            int current = 0;

            if (Order == ORDER.ASCENDING)
            {
                // ASCENDING takes the newest Count from the head and fills the array from its end,
                // so they come oldest first. DESCENDING returns the newest Count, newest first.
                var itm = TelegramList.First;

                while (itm != null && current < Count)
                {
                    telegramList[telegramList.Length - ++current] = itm.Value;

                    itm = itm.Next;
                }
            }
            else
            {
                var itm = TelegramList.First;

                while (itm != null && current < Count)
                {
                    telegramList[current++] = itm.Value;

                    itm = itm.Next;
                }
            }

            return telegramList;
        }
        finally
        {
            TelegramListCompetition.Release();
        }
    }

    /// <summary>
    /// Количество сообщений в кеше
    /// </summary>
    public int GetTotalCount()
    {
        // Reads the count without taking the semaphore.
        return TelegramList.Count;
    }
}
