using System;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

internal abstract class ZveiDescriptionRepository : DescriptionStore2<ZveiDescription>
{
	private AddTelegramDescriptionsController _controller;

	public abstract int LoadAll();

	public abstract int ReloadAll();

	public abstract int SaveChanges();

	public ZveiDescriptionRepository(AddTelegramDescriptionsController controller)
	{
		_controller = controller;
	}

	public virtual AddTelegramDescriptionsController GetContext()
	{
		return _controller;
	}

	/// <summary>
	/// Addresses are parsed as hexadecimal, so "1A" becomes 26. Parse failures are wrapped in
	/// BosMonInternalException and any other exception is rethrown unchanged.
	/// </summary>
	public uint ParseAddress(string address)
	{
		try
		{
			return Convert.ToUInt32(address, 16);
		}
		catch (Exception ex)
		{
			if (ex is ArgumentException || ex is FormatException || ex is OverflowException)
			{
				throw new BosMonInternalException(ResourceStrings.GetString(401557196), ex);
			}
			throw;
		}
	}

	public override uint GetKey(ZveiDescription description)
	{
		return ParseAddress(description.Address);
	}

	public ZveiDescription FindByTelegram(ZveiTelegram telegram)
	{
		return FindByAddress(telegram.Address);
	}

	public ZveiDescription FindByDtmfTelegram(ZveiDtmfTelegram telegram)
	{
		return FindByAddress(telegram.Address);
	}

	public ZveiDescription FindByAddress(string address)
	{
		return Get(ParseAddress(address));
	}

	/// <summary>
	/// An unknown key is never reported as missing: a placeholder description built from the key is
	/// created, stored through AddIfMissing and returned. The lookup is guarded, but the insert happens
	/// outside the lock.
	/// </summary>
	public override ZveiDescription Get(uint key)
	{
		using (Guard.AcquireReadLock())
		{
			if (GetItems().TryGetValue(key, out var value))
			{
				return value;
			}
		}
		return AddIfMissing(key, new ZveiDescription(string.Format(ResourceStrings.GetString(401554934), key)));
	}
}
