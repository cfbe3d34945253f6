/*
 * Caches descriptions keyed by a decimal number taken from at most the first eight characters of
 * an address. Get uses the read lock and adds a placeholder on a miss, whose address is the key
 * zero-padded to eight decimal digits. SetItem adds new entries or applies ReplaceBy to existing
 * ones under the write lock. Notifications fire after the lock is released.
 */
using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using BosMon.Log;
using BosMon.Utils;
namespace AddTelegramDescriptions {
	sealed class TetraIssiCache : DescriptionStore2<TetraIssiDescription> {
		public uint ParseIssi(string text) {
			try {
				// Decimal, not hex: "12345678901" is cut to "12345678" and parses to 12345678.
				// Empty text gives a FormatException, which is wrapped.
				return Convert.ToUInt32(text.Substring(0, text.Length < 8 ? text.Length : 8));
			} catch (Exception ex) {
				if (ex is ArgumentException || ex is FormatException || ex is OverflowException || ex is ArgumentOutOfRangeException) throw new BosMonInternalException(ResourceStrings.GetString(401557196), ex); else throw;
			}
		}

		public override uint GetKey(TetraIssiDescription description) {
			return ParseIssi(description.Address);
		}

		public override TetraIssiDescription Get(uint key) {
			using (Guard.AcquireReadLock()) {
				TetraIssiDescription found;
				if (GetItems().TryGetValue(key, out found)) return found;
			}

			// Key 42 gets the placeholder address "00000042"; keys longer than eight digits are
			// kept whole by PadLeft.
			return AddIfMissing(key, new TetraIssiDescription(key.ToString().PadLeft(8, '0')));
		}

		public TetraIssiDescription GetByIssiText(string text) {
			return Get(ParseIssi(text));
		}

		public override TetraIssiDescription SetItem(uint key, TetraIssiDescription description) {
			if (description == null) throw new BosMonArgumentNullException();
			var locked = false;
			Guard.EnterWrite();
			locked = true;
			try {
				// A new key is added and subscribed under the lock, and the Add notification
				// follows after the lock is released.
				if (!GetItems().ContainsKey(key)) {
					GetItems().Add(key, description);
					description.ItemModified += OnItemModified;
					Guard.ExitWrite();
					locked = false;
					NotifyModified(description, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
				} else {
					Guard.ExitWrite();
					locked = false;
					// The stored entry is looked up after the lock is released and then updated
					// through ReplaceBy; the argument itself is not stored.
					GetItems()[key].ReplaceBy(description);
				}
			} catch (Exception) {
				if (locked) Guard.ExitWrite();
				throw;
			}

			return description;
		}
	}
}
