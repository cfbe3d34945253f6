/*
 * Caches vehicle descriptions keyed by a 32-bit number read as hex from the first eight characters
 * of an address. Get takes the read lock and, on a miss, inserts a placeholder whose address is
 * the key padded to eight hex digits. SetItem adds new descriptions under the write lock or
 * applies the new one to an existing entry. Change notifications are raised only after the lock is
 * released.
 */
using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using BosMon.Log;
using BosMon.Utils;
namespace AddTelegramDescriptions {
	sealed class FmsFzgCache : DescriptionStore2<FmsFzgDescription> {
		public uint ParseVehicleId(string text) {
			try {
				// Only the first eight characters count: "0A1B2C3D99" parses to 0x0A1B2C3D.
				// Shorter text makes Substring throw, and that exception is wrapped below.
				return Convert.ToUInt32(text.Substring(0, 8), 16);
			} catch (Exception ex) {
				// Parse failures become an internal exception that carries the original; any other
				// exception propagates unchanged.
				if (ex is ArgumentException || ex is FormatException || ex is OverflowException || ex is ArgumentOutOfRangeException) throw new BosMonInternalException(ResourceStrings.GetString(401557196), ex); else throw;
			}
		}

		public override uint GetKey(FmsFzgDescription description) {
			return ParseVehicleId(description.Address);
		}

		public override FmsFzgDescription Get(uint key) {
			using (Guard.AcquireReadLock()) {
				FmsFzgDescription found;
				if (GetItems().TryGetValue(key, out found)) return found;
			}

			// On a miss the read lock is already released, so the insert goes through AddIfMissing
			// with a placeholder addressed by the key padded to eight hex digits.
			return AddIfMissing(key, new FmsFzgDescription(NumericText.FormatHexPaddedUInt(key, 8)));
		}

		public FmsFzgDescription GetByVehicleText(string text) {
			return Get(ParseVehicleId(text));
		}

		public override FmsFzgDescription SetItem(uint key, FmsFzgDescription description) {
			if (description == null) throw new BosMonArgumentNullException();
			var locked = false;
			// The flag records whether this thread still holds the write lock. The finally block
			// then exits it only if neither branch already did, for example when Add or the event
			// subscription throws.
			Guard.EnterWrite();
			locked = true;
			try {
				if (!GetItems().ContainsKey(key)) {
					GetItems().Add(key, description);
					description.ItemModified += OnItemModified;
					// The lock is dropped before NotifyModified so that handlers run without the
					// write lock held.
					Guard.ExitWrite();
					locked = false;
					NotifyModified(description, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
				} else {
					Guard.ExitWrite();
					locked = false;
					// For an existing key, ReplaceBy is applied to the stored object rather than
					// swapping the new one in. The argument is returned but not stored.
					GetItems()[key].ReplaceBy(description);
				}
			} finally {
				if (locked) Guard.ExitWrite();
			}

			return description;
		}
	}
}
