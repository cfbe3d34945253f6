using BosMon.Exceptions;
using BosMon.UserManagement;
using TelegramBot.Prefs;

/// <summary>
/// Contains the recipient settings of an account.
/// </summary>
internal sealed class RecipientSettings : IRecipientSettings
{
	/// <summary>
	/// The message options mode.
	/// </summary>
	private readonly RECIPIENT_TYPE m_enmMessageOptionsMode = RECIPIENT_TYPE.UserId;

	/// <summary>
	/// The account id.
	/// </summary>
	private long m_lngAccountId;
	
	/// <summary>
	/// The current account settings.
	/// </summary>
	private IAccountSettings m_objSettings;
	
	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	/// <param name="p_objSettings">Default account.</param>
	public RecipientSettings(IAccountSettings p_objSettings)
	{
		// A null account is rejected here, so GetAccountSettings never returns null afterwards.
		SetSettings(p_objSettings ?? throw new BosMonArgumentNullException());
	}

	/// <summary>
	/// Gets the message options mode.
	/// </summary>
	public RECIPIENT_TYPE MessageOptionsMode { get { return m_enmMessageOptionsMode; } }

	/// <summary>
	/// Gets the account id.
	/// </summary>
	public long AccountId { get { return m_lngAccountId; } }
	
	/// <summary>
	/// Sets the account id.
	/// </summary>
	/// <param name="p_lngAccountId">The account id.</param>
	public void SetAccountId(long p_lngAccountId)
	{
		// Stored as given, with no range or duplicate check; it is independent of TryGetAccountId.
		this.m_lngAccountId = p_lngAccountId;
	}

	/// <summary>
	/// Gets the current account settings object.
	/// </summary>
	/// <returns>The account settings.</returns>
	public IAccountSettings GetAccountSettings()
	{
		return m_objSettings;
	}

	/// <summary>
	/// Sets the account settings.
	/// </summary>
	/// <param name="p_objSettings">Settings.</param>
	private void SetSettings(IAccountSettings p_objSettings)
	{
		m_objSettings = p_objSettings;
	}
	
	/// <summary>
	/// Tries to get the account id from the account settings.
	/// </summary>
	/// <param name="p_lngAccountId">The account id.</param>
	/// <returns>True if found.</returns>
	public bool TryGetAccountId(out long p_lngAccountId)
	{
		// The id comes from an AccountActivity extension stored under a resource-string key, not
		// from the stored account id field.
		if (GetAccountSettings().Extensions.TryGetValue<AccountActivity>(ResourceStrings2.GetString(694523756), out AccountActivity objActivity))
		{
			p_lngAccountId = objActivity.AccountId();
			return true;
		}

		// When no such extension exists the out value is 0 and false is returned, so callers must
		// test the result before using the id.
		p_lngAccountId = 0;
		return false;
	}
	
	RECIPIENT_TYPE IRecipientSettings.GetRecipientType() => MessageOptionsMode;

	bool IRecipientSettings.TryGetChatId(out long id) => TryGetAccountId(out id);

	/// <summary>
	/// Gets the current account settings object.
	/// </summary>
	/// <returns>The account settings.</returns>
	public IAccountSettings AccountSettings()
	{
		return GetAccountSettings();
	}

	/// <summary>
	/// Not supported for these settings.
	/// </summary>
	public ChatContext GetUnimplementedValue()
	{
		// Always throws; calling it is an internal error.
		throw new BosMonInternalException(ResourceStrings2.GetString(694532499));
	}
}
