/*
 * Static facade that forwards telegram queries to one shared TelegramDatabase, which is set
 * through SetDatabase. Until then, the callback overloads do nothing, the array overloads return
 * null and Count is 0.
 */
using System.Windows.Forms;

using BosMon.Data.Telegrams;

using TelegramFilter;

namespace TelegramStorage
{
		public static class TelegramCache
		{
				private static TelegramDatabase db = null;

				public enum ORDER
				{
						Ascending,
						Descending
				}

				public delegate bool GetCallback(ITelegram telegram, object tag);

				public static void Get(TelegramCache.GetCallback cb, long since, TelegramCache.ORDER order)
				{
						db?.GetSince(cb, since, order);
				}
				public static void Get(TelegramCache.GetCallback cb, long since, TelegramCache.ORDER order, object tag)
				{
						db?.GetSince(cb, since, order, tag);
				}
				/// <summary>
				/// The long and int overloads differ only by parameter type: Get(cb, 10, order)
				/// binds here to GetLast because 10 is an int, so a "since" query needs a long
				/// argument such as 10L.
				/// </summary>
				public static void Get(TelegramCache.GetCallback cb, int num, TelegramCache.ORDER order)
				{
						db?.GetLast(cb, num, order);
				}
				public static void Get(TelegramCache.GetCallback cb, int num, TelegramCache.ORDER order, object tag)
				{
						db?.GetLast(cb, num, order, tag);
				}
				public static void Get(TelegramCache.GetCallback cb, TelegramCache.ORDER order)
				{
						db?.GetAll(cb, order);
				}
				public static void Get(TelegramCache.GetCallback cb, TelegramCache.ORDER order, object tag)
				{
						db?.GetAll(cb, order, tag);
				}

				public static ITelegram[] Get(long since, TelegramCache.ORDER order)
				{
						return db?.GetSince(since, order);
				}
				public static ITelegram[] Get(int num, TelegramCache.ORDER order)
				{
						return db?.GetLast(num, order);
				}
				public static ITelegram[] Get(TelegramCache.ORDER order)
				{
						return db?.GetAll(order);
				}

				public static int Count
				{
						get
						{
								// Falls back to 0 while no database is set.
								return db?.GetCount() ?? 0;
						}
				}

				/// <summary>
				/// Later queries go to the database given by the most recent call.
				/// </summary>
				internal static void SetDatabase(TelegramDatabase _db)
				{
						db = _db;
				}
		}
}
