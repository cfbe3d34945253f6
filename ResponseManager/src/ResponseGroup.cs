using System;
using System.ComponentModel;

using BosMon.Exceptions;
using XPTable.Editors;
using XPTable.Models;
using XPTable.Renderers;
using XPTable.Sorting;

#if XPTABLE_COPY // 031's copy of the table library's ColumnEventArgs: in no build (README, "XPTable")
/// <summary>
/// The owner and index can be changed inside the assembly; the key and value are fixed at
/// construction.
/// </summary>
internal sealed class CellEntry
{
	public CellEntry(Column owner, int index, ChangeType key, object value)
	{
		this.owner = owner;
		this.index = index;
		this.key = key;
		this.value = value;
	}

	public Column Owner()
	{
		return this.owner;
	}

	internal void SetOwner(Column owner)
	{
		this.owner = owner;
	}

	public int Index()
	{
		return this.index;
	}

	internal void SetIndex(int index)
	{
		this.index = index;
	}

	public ChangeType Key()
	{
		return this.key;
	}

	public object Value()
	{
		return this.value;
	}

	private Column owner;

	private int index;

	private object value;

	private ChangeType key;
}

#endif

/// <summary>
/// Ties an account to an optional group. The id must not be 0 and the account must not be null at
/// construction.
/// </summary>
internal sealed class ResponseSubscription
{
	public ResponseSubscription(ResponseManager.IResponseAccount account, int id, long timestamp)
	{
		if (account == null || id == 0)
		{
			throw new BosMonArgumentNullException();
		}
		this.SetAccount(account);
		this.SetId(id);
		this.SetGroup(null);
		this.SetTimestamp(timestamp);
	}

	public ResponseSubscription(ResponseManager.IResponseAccount account, ResponseManager.IResponseGroup group, int id, long timestamp)
	{
		if (account == null || id == 0)
		{
			throw new BosMonArgumentNullException();
		}
		this.SetAccount(account);
		this.SetId(id);
		this.SetGroup(group);
		this.SetTimestamp(timestamp);
	}

	protected ResponseManager.IResponseAccount Account()
	{
		return this.account;
	}

	public void SetAccount(ResponseManager.IResponseAccount account)
	{
		this.account = account;
	}

	protected ResponseManager.IResponseGroup Group()
	{
		return this.group;
	}

	public void SetGroup(ResponseManager.IResponseGroup group)
	{
		this.group = group;
	}

	public int Id()
	{
		return this.id;
	}

	protected void SetId(int id)
	{
		this.id = id;
	}

	public long Timestamp()
	{
		return this.timestamp;
	}

	protected void SetTimestamp(long timestamp)
	{
		this.timestamp = timestamp;
	}

	public void ClearAccount()
	{
		this.SetAccount(null);
	}

	/// <summary>
	/// Without an account this is false. A negative timestamp counts as expired. Otherwise it is
	/// compared with DateTime.UtcNow.Ticks, so timestamps must be in UTC ticks.
	/// </summary>
	public bool IsExpired()
	{
		if (this.Account() != null)
		{
			if (this.Timestamp() >= 0L)
			{
				return this.Timestamp() < DateTime.UtcNow.Ticks;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// A negative timestamp skips the time check; otherwise a response later than the timestamp is
	/// refused. With no account, such as after ClearAccount, this throws.
	/// </summary>
	public void Update(ResponseManager.IResponse response)
	{
		if (this.Timestamp() >= 0L && this.Timestamp() < response.UtcTimestamp)
		{
			throw new BosMonIllegalStateException(StringTable.Get(1770924484));
		}
		// A null account passes the cast and reaches the null check; an account of another type
		// makes the cast throw.
		ResponseManager.ResponseAccount responseAccount = (ResponseManager.ResponseAccount)this.Account();
		if (responseAccount == null)
		{
			throw new BosMonIllegalStateException(StringTable.Get(1770924484));
		}
		responseAccount.Update(response);
	}

	private ResponseManager.IResponseAccount account;

	private ResponseManager.IResponseGroup group;

	private int id;

	private long timestamp;
}

[DesignTimeVisible(false)]
[ToolboxItem(false)]
internal sealed class DescriptionColumn : Column
{
	public override string GetTypeName()
	{
		return StringTable.Get(1770929220);
	}

	public override ICellRenderer CreateRenderer()
	{
		return new TextCellRenderer();
	}

	public override string GetFormatString()
	{
		return StringTable.Get(1770929220);
	}

	public override ICellEditor CreateEditor()
	{
		return new ComboBoxCellEditor();
	}

	public override Type GetModelType()
	{
		return typeof(TextComparer);
	}
}