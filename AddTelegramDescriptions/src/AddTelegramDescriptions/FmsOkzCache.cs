/*
 * Caches descriptions for 16-bit addresses parsed as hex and is tied to an owning collection.
 * Before each new key is stored, the collection's GetLkzCache() store is asked for the key's high
 * byte. Lookups use the read lock and add placeholders on a miss. SetItem works under the write
 * lock and raises an Add notification only for non-empty descriptions.
 */
using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using BosMon.Log;
using BosMon.Utils;
namespace AddTelegramDescriptions {
	sealed class FmsOkzCache : DescriptionStore2<FmsOkzDescription> {
		/// <summary>
		/// Collection that supplies the companion cache; the constructor requires it to be
		/// non-null.
		/// </summary>
		DescriptionCollectionBase owner;
		public FmsOkzCache(DescriptionCollectionBase collection) : base() {
			if (collection == null) throw new BosMonArgumentNullException();
			owner = collection;
		}

		public uint ParseAddress(string text) {
			try {
				// The whole text is parsed as hex, so "12AB" gives 0x12AB. The range is checked
				// later by Get and SetItem, not here.
				return Convert.ToUInt32(text, 16);
			} catch (Exception ex) {
				if (ex is ArgumentException || ex is FormatException || ex is OverflowException) throw new BosMonInternalException(ResourceStrings.GetString(401557196), ex); else throw;
			}
		}

		public override uint GetKey(FmsOkzDescription description) {
			return ParseAddress(description.Address);
		}

		public override FmsOkzDescription Get(uint key) {
			// Keys above 0xFFFF are rejected, matching four-digit hex addresses.
			if (key > ushort.MaxValue) throw new BosMonArgumentException();
			using (Guard.AcquireReadLock()) {
				FmsOkzDescription found;
				if (GetItems().TryGetValue(key, out found)) return found;
			}

			// The read lock is released before the insert, so AddIfMissing re-checks whether another
			// thread added the key meanwhile.
			owner.GetLkzCache().Get(key >> 8);
			// Before the insert the companion cache is asked for the high byte, so key 0x12AB
			// yields 0x12. The placeholder's address is the key padded to four hex digits.
			return AddIfMissing(key, new FmsOkzDescription(NumericText.FormatHexPaddedUInt(key, 4)), true);
		}

		public FmsOkzDescription GetByAddressText(string text) {
			return Get(ParseAddress(text));
		}

		public override FmsOkzDescription SetItem(uint key, FmsOkzDescription description) {
			if (key > ushort.MaxValue) throw new BosMonArgumentException();
			if (description == null) throw new BosMonArgumentNullException();
			var locked = false;
			Guard.EnterWrite();
			locked = true;
			try {
				if (!GetItems().ContainsKey(key)) {
					// Same high-byte lookup as in Get, done under the write lock before the new
					// entry is added.
					owner.GetLkzCache().Get(key >> 8);
					GetItems().Add(key, description);
					description.ItemModified += OnItemModified;
					Guard.ExitWrite();
					locked = false;
					// Empty descriptions are stored silently, with no Add notification.
					if (!description.IsEmpty()) NotifyModified(description, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
				} else {
					// The stored entry is read while the lock is still held; ReplaceBy then runs
					// outside the lock.
					var existing = GetItems()[key];
					Guard.ExitWrite();
					locked = false;
					existing.ReplaceBy(description);
				}
			} catch (Exception) {
				if (locked) Guard.ExitWrite();
				throw;
			}

			return description;
		}
	}
}
