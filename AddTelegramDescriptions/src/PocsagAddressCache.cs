/// <summary>
/// Caches POCSAG address descriptions keyed by a packed uint whose low four bits hold the function
/// and whose upper bits hold the address number. Lookups try the exact key, then the same address
/// with the function bits cleared, and otherwise create and add a new description. The controller's
/// settings decide whether that new entry uses the cleared key or the exact key. Text forms convert
/// to and from the packed key through FormatAddress and ParseAddress.
/// </summary>
internal sealed class PocsagAddressCache : DescriptionStore2<BosMon.Data.Descriptions.PocsagAddressDescription>
{
	private AddTelegramDescriptionsController controller;

	public PocsagAddressCache(AddTelegramDescriptionsController controller)
	{
		this.controller = controller;
	}

	/// <summary>
	/// Formats the number part as seven zero-padded digits followed by a function letter, where 1
	/// gives 'a', 2 gives 'b' and so on; for example (1234 &lt;&lt; 4) | 2 = 19746 gives
	/// "0001234b". Function 0 gets a resource-string suffix instead of a letter.
	/// </summary>
	public string FormatAddress(uint address)
	{
		uint function = address & 0xF;
		if (function == 0)
		{
			return (address >> 4).ToString().PadLeft(7, '0') + ResourceStrings.GetString(401571729);
		}
		return (address >> 4).ToString().PadLeft(7, '0') + new string((char)(function + 97 - 1), 1);
	}

	/// <summary>
	/// Reverses FormatAddress: the last character is the function, with '*' meaning 0 and 'a'
	/// meaning 1, and the rest is the decimal number; "0001234b" gives (1234 &lt;&lt; 4) + 2 =
	/// 19746.
	/// </summary>
	public uint ParseAddress(string text)
	{
		try
		{
			uint function;
			if (text[text.Length - 1] != '*')
			{
				function = (uint)(text[text.Length - 1] - 97 + 1);
			}
			else
			{
				function = 0u;
			}
			return ((System.Convert.ToUInt32(text.Substring(0, text.Length - 1)) << 4) + (function & 0xFu));
		}
		catch (System.Exception ex)
		{
			// Argument, format and overflow errors are wrapped in an internal exception; others,
			// such as the index error on an empty string, are rethrown unchanged.
			if (ex is System.ArgumentException || ex is System.FormatException || ex is System.OverflowException)
			{
				throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(401557196), ex);
			}
			throw;
		}
	}

	public override uint GetKey(BosMon.Data.Descriptions.PocsagAddressDescription description)
	{
		return ParseAddress(description.Address);
	}

	public override BosMon.Data.Descriptions.PocsagAddressDescription Get(uint address)
	{
		// For 19746 the fallback key is 19744, the same address with function 0.
		uint baseAddress = address & 0xFFFFFFF0u;
		using (Guard.AcquireReadLock())
		{
			BosMon.Data.Descriptions.PocsagAddressDescription found;
			if (GetItems().TryGetValue(address, out found))
			{
				return found;
			}
			if (baseAddress != address && GetItems().TryGetValue(baseAddress, out found))
			{
				return found;
			}
		}
		// Creation happens after the guarded block, so AddIfMissing can take the guard itself.
		string text;
		if (controller.GetSettings().PocsagAddEmptyWildcardRecords)
		{
			text = FormatAddress(baseAddress);
			return AddIfMissing(baseAddress, new BosMon.Data.Descriptions.PocsagAddressDescription(text));
		}
		text = FormatAddress(address);
		return AddIfMissing(address, new BosMon.Data.Descriptions.PocsagAddressDescription(text));
	}

	public BosMon.Data.Descriptions.PocsagAddressDescription GetByAddressText(string text)
	{
		return Get(ParseAddress(text));
	}

	/// <summary>
	/// Adds a new description under address or, if one already exists, copies the given one into it
	/// with ReplaceBy; either way the argument is returned, not the stored instance. The write lock
	/// is released before NotifyModified or ReplaceBy runs, so handlers and the copy run outside
	/// the guard.
	/// </summary>
	public override BosMon.Data.Descriptions.PocsagAddressDescription SetItem(uint address, BosMon.Data.Descriptions.PocsagAddressDescription description)
	{
		if (description == null)
		{
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		}
		Guard.EnterWrite();
		bool locked = true;
		try
		{
			if (!GetItems().ContainsKey(address))
			{
				GetItems().Add(address, description);
				// The handler is attached only when the instance is first stored, so the store
				// hears changes to the instance it actually keeps.
				description.ItemModified += new System.EventHandler<BosMon.Data.Descriptions.DescriptionItemModifiedEventArgs>(OnItemModified);
				Guard.ExitWrite();
				locked = false;
				NotifyModified(description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
			}
			else
			{
				BosMon.Data.Descriptions.PocsagAddressDescription existing = GetItems()[address];
				Guard.ExitWrite();
				locked = false;
				existing.ReplaceBy(description);
			}
		}
		catch (System.Exception)
		{
			// locked tells whether the guard is still held, so an exception after the explicit
			// release does not release it a second time.
			if (locked)
			{
				Guard.ExitWrite();
			}
			throw;
		}
		return description;
	}
}
