using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using BosMon;
using BosMon.Exceptions;

/// <summary>
/// Reassembles multi-part messages keyed by scope, category and block bounds, and drops repeats of
/// already completed messages.
/// </summary>
internal sealed class ResponseCache
{
	private sealed class CompletedEntry
	{
		public string Key;

		public DateTime Created;

		public IDictionary<int, string> Parts;
	}

	private sealed class PendingEntry
	{
		public string Key;

		public string Scope;

		public string Category;

		public int ExpectedCount;

		public DateTime Created;

		public byte? Priority;

		public string Tag;

		public readonly SortedDictionary<int, string> parts = new SortedDictionary<int, string>();

		public EntryInfo ToResult()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string value in parts.Values)
			{
				stringBuilder.Append(value);
			}
			return new EntryInfo(Scope, Category, stringBuilder.ToString(), parts.Count == ExpectedCount, parts.ContainsKey(1), Priority, Tag);
		}
	}

	private readonly List<PendingEntry> pending = new List<PendingEntry>();

	private readonly List<CompletedEntry> completed = new List<CompletedEntry>();

	public static readonly TimeSpan ExpiryWindow = TimeSpan.FromSeconds(60.0);

	private static bool TryGetKeyInfo(ExtensionBlock a, out string errorMessage, out int protocol, out int transactionNumber)
	{
		bool flag = a.TryGetBounds(out var mode, out var errorItemNumber, out protocol, out transactionNumber);
		errorMessage = (mode ? StringTable.GetString2(444658600) : StringTable.GetString2(444658595)) + errorItemNumber;
		return flag;
	}

	public static bool HasKey(ExtensionBlock a)
	{
		return TryGetKeyInfo(a, out var _, out var _, out var _);
	}

	public IReadOnlyList<EntryInfo> Lookup(string a, string b, ExtensionBlock c, DateTime d, bool e, string f)
	{
		if (!TryGetKeyInfo(c, out var result, out var protocol, out var transactionNumber))
		{
			throw new BosMonArgumentException(StringTable.GetString2(444658614));
		}
		List<EntryInfo> list = new List<EntryInfo>();
		// The part number is left out of the key, so every part of one message maps to the same
		// entry.
		string key = string.Format(StringTable.GetString2(444658620), a, b, result, protocol);
		lock (pending)
		{
			CompletedEntry completedEntry = completed.FirstOrDefault((CompletedEntry x) => x.Key == key);
			if (completedEntry != null)
			{
				// A part identical to one already completed within the window is a repeat and
				// yields nothing; otherwise the old completion is dropped and reassembly starts
				// fresh.
				if (d - completedEntry.Created <= ExpiryWindow && completedEntry.Parts.TryGetValue(transactionNumber, out var value) && value == c.Text())
				{
					return list;
				}
				completed.Remove(completedEntry);
			}
			PendingEntry entry = pending.FirstOrDefault((PendingEntry x) => x.Key == key);
			if (entry == null)
			{
				// At most 16 messages are pending; the oldest is returned incomplete to make room.
				if (pending.Count >= 16)
				{
					list.Add(pending[0].ToResult());
					pending.RemoveAt(0);
				}
				entry = new PendingEntry
				{
					Key = key,
					Scope = a,
					Category = b,
					ExpectedCount = protocol,
					Created = d
				};
				pending.Add(entry);
			}
			// A duplicate part number keeps the first text received.
			if (!entry.parts.ContainsKey(transactionNumber))
			{
				entry.parts.Add(transactionNumber, c.Text());
			}
			if (e && (c.variant & 2) != 0)
			{
				entry.Priority = c.length;
				entry.Tag = f;
			}
			// Complete when the distinct part count reaches the expected count from the key; e.g.
			// 3 expected and parts 1, 2, 3 received.
			if (entry.parts.Count == protocol)
			{
				pending.Remove(entry);
				list.Add(entry.ToResult());
				// The completed list also keeps only 16 entries, so older duplicates past that
				// point are no longer recognised.
				if (completed.Count >= 16)
				{
					completed.RemoveAt(0);
				}
				completed.Add(new CompletedEntry
				{
					Key = key,
					Created = d,
					Parts = new Dictionary<int, string>(entry.parts)
				});
			}
		}
		return list;
	}

	/// <summary>
	/// Anything older than 60 seconds is removed; pending entries come back as incomplete results,
	/// completed ones are simply forgotten.
	/// </summary>
	public IReadOnlyList<EntryInfo> TakeExpired(DateTime a)
	{
		lock (pending)
		{
			completed.RemoveAll((CompletedEntry x) => a - x.Created > ExpiryWindow);
			List<PendingEntry> list = pending.Where((PendingEntry x) => a - x.Created > ExpiryWindow).ToList();
			foreach (PendingEntry item in list)
			{
				pending.Remove(item);
			}
			return list.Select((PendingEntry x) => x.ToResult()).ToList();
		}
	}
}
