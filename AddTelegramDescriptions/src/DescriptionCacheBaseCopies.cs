using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using AddTelegramDescriptions;

/// <summary>
/// Keys pack a two-character hex address and a direction into 12 bits; string keys are not
/// accepted.
/// </summary>
sealed class FmsStatusCache : DescriptionCacheBase<FmsStatusDescription> {
	private readonly DescriptionHost host;

	public FmsStatusCache(DescriptionHost host) {
		if (host == null)
			throw new BosMonArgumentNullException();
		this.host = host;
	}

	/// Calculates the key under which <paramref name="t"/> is stored.
	///
	/// <returns>The retrieval key.</returns>
	/// <param name="t">The decription to calculate the key for.</param>
	/// <exception cref="BosMonArgumentException"><paramref name="t"/> is not a <see cref="FmsStatusDescription"/>.</exception>
	public override UInt32 GetKey(IDescription t) {
		FmsStatusDescription fmsStatusDescription = t as FmsStatusDescription;
		if (fmsStatusDescription == null) {
			throw new BosMonArgumentException(StringDecoder.Decode(791262507));
		}
		return ComputeKey(fmsStatusDescription.Address, (UInt32)fmsStatusDescription.Direction);
	}

	public override UInt32 ParseKey(string s) {
		throw new BosMonInternalException(StringDecoder.Decode(791262522));
	}

	/// Calculates the internal dictionary key from a string key, address and direction.
	///
	/// <returns>The dictionary key.</returns>
	/// <param name="s">The string key.</param>
	/// <param name="direction">The direction.</param>
	public UInt32 ComputeKey(string s, UInt32 direction) {
		UInt32 v = 0;
		// A '*' first character leaves bits 8-11 at zero. For "3A" and direction 1 the key is
		// 0x300 + 0xA0 + 1 = 0x3A1.
		if (s[0] != '*') {
			v += (UInt32)Convert.ToUInt32(s[0].ToString(), 16) << 8;
		}
		v += (UInt32)Convert.ToUInt32(s[1].ToString(), 16) << 4;
		v += direction & 0xF;
		return v;
	}

	/// Wrapper: Calculates the direction from a <see cref="FmsStatusDescription"/> and dispatches the call.
	///
	/// <returns>The dictionary key.</returns>
	/// <param name="f">A FMS status info.</param>
	public override UInt32 ComputeKey(FmsStatusDescription f) {
		// Any nonzero direction maps to 1 here, while GetKey keeps the low four bits of the raw
		// direction.
		return ComputeKey(f.Address, f.Direction == 0 ? 0u : 1u);
	}

	/// Retrieves the information associated to a dictionary key from the associated dictionary.
	///
	/// <returns>The retrieved information.</returns>
	/// <param name="k">The dictionary key.</param>
	public override FmsStatusDescription Get(UInt32 k) {
		// First exact direction, then uncategorized direction
		k &= 0xFFFu;
		GetLock().EnterRead();
		try {
			FmsStatusDescription res;
			if (GetItems().TryGetValue(k, out res))
				return res;
			// The fallback clears the first address digit, so 0x3A1 falls back to 0x0A1, the entry
			// stored under a '*' first character.
			if (GetItems().TryGetValue(k & 0xFF, out res))
				return res;
		} finally {
			GetLock().ExitRead();
		}
		// The read lock is released first. Store re-checks under the write lock, so a concurrent
		// caller cannot add k twice, and afterwards k is present.
		Store(k, null);
		GetLock().EnterRead();
		try  {
			return GetItems()[k];
		} finally {
			GetLock().ExitRead();
		}
	}

	/// Writes an item to the dictionary.
	///
	/// <param name="k">The dictionary key.</param>
	/// <param name="v">The value to store.</param>
	public void Store(UInt32 k, FmsStatusDescription v) {
		UInt32 direction = (UInt32)(k & 0xF);
		FmsStatusDescription h = null;

		GetLock().EnterWrite();
		// Tracks whether the write lock is still held, so the catch block releases it at most
		// once.
		bool@lock = true;
		try {
			// Create a new entry if it doesn't exist
			if (!GetItems().TryGetValue(k, out h)) {
				if (v == null)
					v = new FmsStatusDescription(AddressFormatter.Format(k >> 4, 2), (FmsStatusDescription.DIRECTION)direction, string.Empty, string.Empty);
				GetItems().Add(k, v);
				v.OnModified += onModifiedHandler;
				// The lock is released before the event and ReplaceBy, so handlers run without the
				// write lock. Only non-empty descriptions raise Add.
				GetLock().ExitWrite();
				@lock = false;
				if (!v.IsEmpty()) OnDescriptionsModified(v, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
				return;
			}
			// Or update an existing one
			else if (v != null) {
				GetLock().ExitWrite();
				@lock = false;
				h.ReplaceBy(v);
				return;
			}
			else {
				GetLock().ExitWrite();
				@lock = false;
			}
		} catch (Exception) {
			if (@lock) GetLock().ExitWrite();
			throw;
		}
	}
	public override void Store(FmsStatusDescription t) {
		if (t == null)
			throw new BosMonArgumentNullException();
		Store(ComputeKey(t), t);
	}

	public override void Register(FmsStatusDescription t) {
		AddDescription(t);
	}
}

/// <summary>
/// Keys are the numeric address shifted left by 4, with the alphaordinal (0 = none, 1 = 'a') in the
/// low four bits.
/// </summary>
sealed class PocsagAddressCache : DescriptionCacheBase<PocsagAddressDescription> {
	private readonly ConfigurationProvider configuration;

	public PocsagAddressCache(ConfigurationProvider configuration) {
		this.configuration = configuration;
	}

	public string FormatAddress(UInt32 k) {
		UInt32 ordinal = k & 0xF;
		if (ordinal == 0)
			return (k >> 4).ToString().PadLeft(7, '0') + StringDecoder.Decode(791256252);
		// For k = (1234567 << 4) | 2 the result is "1234567b".
		return (k >> 4).ToString().PadLeft(7, '0') + ((char)('a' + ordinal - 1)).ToString();
	}

	public override UInt32 ParseAddress(string s) {
		try {
			UInt32 ordinal;
			if (s[s.Length - 1] == '*')
				ordinal = 0;
			else
				ordinal = (UInt32)(s[s.Length - 1] - 'a' + 1);
			return (Convert.ToUInt32(s.Substring(0, s.Length - 1)) << 4) + (ordinal & 0xF);
		} catch (Exception e) {
			// Only conversion failures are wrapped; anything else propagates unchanged.
			if (e is ArgumentException || e is FormatException || e is OverflowException)
				throw new BosMonInternalException(StringDecoder.Decode(791262635), e);
			throw;
		}
	}

	public override PocsagAddressDescription Get(UInt32 k) {
		// We'll be copying the pointer to the return value
		// So we can release the lock before leaving the method
		PocsagAddressDescription res = null;
		// This is the same address with the ordinal cleared, used when no description exists for
		// the exact ordinal.
		UInt32 kAlt = k & 0xFFFFFFF0;
		GetLock().EnterRead();
		try {
			// Try exact match
			if (GetItems().TryGetValue(k, out res))
				return res;
			// Try if inexact alt is wanted and available
			if (kAlt != k && GetItems().TryGetValue(kAlt, out res))
				return res;
		} finally {
			GetLock().ExitRead();
		}
		// Not found
		// Since we are interested in getting a decent name (or even something at all),
		// so create an uninitialized description on the fly
		if (configuration.GetSettings().ShowAlphaordinals()) {
			// Map exact address and ignore ordinal
			string exactName = FormatAddress(kAlt);
			AddOrUpdate(kAlt, new PocsagAddressDescription(exactName));
			GetLock().EnterRead();
			try {
				return GetItems()[kAlt];
			} finally {
				GetLock().ExitRead();
			}
		} else {
			// Map with given address (the caller may still be interested in an specialized object)
			string exactName = FormatAddress(k);
			AddOrUpdate(k, new PocsagAddressDescription(exactName));
			GetLock().EnterRead();
			try {
				return GetItems()[k];
			} finally {
				GetLock().ExitRead();
			}
		}
	}

	public void AddOrUpdate(UInt32 k, PocsagAddressDescription v) {
		if (v == null)
			throw new BosMonArgumentNullException();
		GetLock().EnterWrite();
		bool@lock = true;
		try {
			if (!GetItems().ContainsKey(k)) {
				GetItems().Add(k, v);
				v.OnModified += onModifiedHandler;
				GetLock().ExitWrite();
				@lock = false;
				if (!v.IsEmpty()) OnDescriptionsModified(v, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
				return;
			}
			PocsagAddressDescription existing = GetItems()[k];
			GetLock().ExitWrite();
			@lock = false;
			existing.ReplaceBy(v);
		} catch (Exception) {
			if (@lock) GetLock().ExitWrite();
			throw;
		}
	}
	public override void Store(PocsagAddressDescription t) {
		if (t == null)
			throw new BosMonArgumentNullException();
		AddOrUpdate(ParseKey(t.Address), t);
	}

	public override void Register(PocsagAddressDescription t) {
		AddDescription(t);
	}
}

/// <summary>
/// Keys range from 0 to 0xFFFF. Larger values are rejected by Get and AddOrUpdate but not by
/// ParseKey.
/// </summary>
sealed class FmsOkzCache : DescriptionCacheBase<FmsOkzDescription> {
	private readonly DescriptionHost host;

	public FmsOkzCache(DescriptionHost host) {
		if (host == null)
			throw new BosMonArgumentNullException();
		this.host = host;
	}

	public override UInt32 ParseKey(string s) {
		try {
			// "1A2B" gives 0x1A2B.
			return Convert.ToUInt32(s, 16);
		} catch (Exception e) {
			if (e is ArgumentException || e is FormatException || e is OverflowException)
				throw new BosMonInternalException(StringDecoder.Decode(791262635), e);
			throw;
		}
	}

	public override FmsOkzDescription Get(UInt32 k) {
		if (k > 0xFFFF)
			throw new BosMonArgumentException();
		GetLock().EnterRead();
		FmsOkzDescription result;
		try {
			if (GetItems().TryGetValue(k, out result))
				return result;
		} finally {
			GetLock().ExitRead();
		}

		AddOrUpdate(k, null);
		GetLock().EnterRead();
		try {
			return GetItems()[k];
		} finally {
			GetLock().ExitRead();
		}
	}

	public void AddOrUpdate(UInt32 k, FmsOkzDescription v) {
		if (k > 0xFFFF)
			throw new BosMonArgumentException();
		bool@lock = false;
		GetLock().EnterWrite();
		@lock = true;
		try {
			if (!GetItems().ContainsKey(k)) {
				if (v == null)
					v = new FmsOkzDescription(AddressFormatter.Format(k, 4));
				// The upper byte, 0x12 for 0x1234, goes to host.GetFmsCk().Get while this cache's
				// write lock is still held.
				host.GetFmsCk().Get(k >> 8);
				GetItems().Add(k, v);
				v.OnModified += onModifiedHandler;
				GetLock().ExitWrite();
				@lock = false;
				if (!v.IsEmpty()) OnDescriptionsModified(v, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
			} else if (v != null) {
				FmsOkzDescription existing = GetItems()[k];
				GetLock().ExitWrite();
				@lock = false;
				existing.ReplaceBy(v);
			} else {
				GetLock().ExitWrite();
				@lock = false;
			}
		} catch (Exception) {
			if (@lock) GetLock().ExitWrite();
			throw;
		}
	}
	public override void Store(FmsOkzDescription t) {
		if (t == null)
			throw new BosMonArgumentNullException();
		AddOrUpdate(ComputeKey(t), t);
	}

	public void Put(UInt32 k, FmsOkzDescription v) {
		AddOrUpdate(k, v);
	}

	public override void Register(FmsOkzDescription t) {
		AddDescription(t);
	}
}
