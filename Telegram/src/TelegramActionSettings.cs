/*
 * Holds one Telegram action's settings: message text, parse mode, flags, id, maximum count,
 * recipient accounts and account tags. Each setter assigns its field and passes the value to
 * WriteIfNotNull under a resource key. ReadConfiguration loads every field, including numbered
 * recipient sections, and WriteConfiguration stores them back under the same keys.
 * EnumerateRecipients turns the configuration into concrete recipients depending on the selection
 * mode. The variable and section properties declare defaults that are merged with the base
 * configuration's defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

using Telegram.Bot.Types.Enums;

using TelegramBot.Prefs;

/// <summary>
/// Action setting
/// </summary>
internal sealed partial class TelegramActionSettings : BosMonConfiguration, IActionSettings, ICloneable
{
	/// <summary>
	/// Way of selecting the recipients
	/// </summary>
	public enum SelectionMode :
		int
	{
		/// <summary>
		/// Manual (use the list of recipients as is)
		/// </summary>
		Manual = 0,
		/// <summary>
		/// Use the tags to find corresponding recipients
		/// </summary>
		Tags = 1,
	};

	#region ActionSettings Private variables
	/// <summary>
	/// Starts at Manual (value 0) until a setter or ReadConfiguration assigns it.
	/// </summary>
	SelectionMode selectionMode;
	TelegramActionProvider actionProvider;
	/// <summary>
	/// Starts from the same resource text that StringVariables declares as the stored default, so a
	/// fresh instance agrees with the defaults before any read.
	/// </summary>
	string messageText = ResourceStrings2.GetString(694532239);

	bool enabled = true;
	bool notifyOwner;
	bool notifyAdmins;
	int id;
	int maxCount;
	/// <summary>
	/// Holds the enum's default value until SetParseMode or ReadConfiguration assigns it, although
	/// StringVariables declares MarkdownV2 as the stored default.
	/// </summary>
	ParseMode parseMode;

	/// <summary>
	/// May be null before a read or after SetAccounts(null); EnumerateRecipients and
	/// WriteConfiguration check for that.
	/// </summary>
	RecipientConfiguration[] accounts;
	/// <summary>
	/// ReadConfiguration fills only its Ids, while GetAccountTags and the tag filter read its
	/// Values.
	/// </summary>
	LazyAccountTagsArray accountTags = new LazyAccountTagsArray();
	#endregion

	#region ActionSettings Constructors
	/// <summary>
	/// No storage is passed to the base here, which is why SetAccounts checks Storage before
	/// touching sections.
	/// </summary>
	public TelegramActionSettings(TelegramActionProvider actionProvider)
	{
		// A null provider is rejected because ActionProvider hands this reference out.
		if (actionProvider == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.actionProvider = actionProvider;
	}

	public TelegramActionSettings(TelegramActionProvider actionProvider, IBosMonConfigurationStorage storage)
		: base(storage)
	{
		if (actionProvider == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.actionProvider = actionProvider;
	}
	#endregion

	/// <summary>
	/// Gets the parse mode for the endpoint.
	/// </summary>
	public ParseMode GetParseMode()
	{
		return parseMode;
	}

	/// <summary>
	/// Sets the parse mode for the endpoint.
	/// </summary>
	public void SetParseMode(ParseMode value)
	{
		parseMode = value;

		WriteIfNotNull(ResourceStrings2.GetString(694532255), value.ToString());
	}

	/// <summary>
	/// Gets the way the recipients are selected.
	/// </summary>
	public SelectionMode GetSelectionMode()
	{
		return selectionMode;
	}

	/// <summary>
	/// Sets the way the recipients are selected.
	/// </summary>
	public void SetSelectionMode(SelectionMode value)
	{
		selectionMode = value;

		WriteIfNotNull(ResourceStrings2.GetString(694532271), value.ToString());
	}

	/// <summary>
	/// Gets the ID of the action.
	/// </summary>
	public int Id
	{
		get
		{
			return id;
		}
	}

	public void SetId(int value)
	{
		id = value;
		WriteIfNotNull(ResourceStrings2.GetString(694523773), value);
	}

	public int GetMaxCount()
	{
		return maxCount;
	}

	public void SetMaxCount(int value)
	{
		maxCount = value;
		WriteIfNotNull(ResourceStrings2.GetString(694532275), value);
	}

	/// <summary>
	/// Sets/gets whether the action is enabled.
	/// </summary>
	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;

			WriteIfNotNull(ResourceStrings2.GetString(694527774), value);
		}
	}

	public string GetMessageText()
	{
		return messageText;
	}

	public void SetMessageText(string value)
	{
		messageText = value;
		WriteIfNotNull(ResourceStrings2.GetString(694532315), value);
	}

	public bool GetNotifyOwner()
	{
		return notifyOwner;
	}

	public void SetNotifyOwner(bool value)
	{
		notifyOwner = value;
		WriteIfNotNull(ResourceStrings2.GetString(694532309), value);
	}

	public bool GetNotifyAdmins()
	{
		return notifyAdmins;
	}

	public void SetNotifyAdmins(bool value)
	{
		notifyAdmins = value;
		WriteIfNotNull(ResourceStrings2.GetString(694532327), value);
	}

	public IActionProvider ActionProvider
	{
		get
		{
			return actionProvider;
		}
	}

	public RecipientConfiguration[] GetAccounts()
	{
		return accounts;
	}

	/// <summary>
	/// With storage, each account at position n gets the section prefix plus n recreated and
	/// assigned as its storage, then the count is written. For example, three accounts give
	/// sections 0 to 2 and a count of 3, and null gives a count of 0. Saving is suspended for the
	/// batch, and ResumeSave sits in finally so a failure cannot leave it suspended. Without
	/// storage, only the field changes.
	/// </summary>
	public void SetAccounts(RecipientConfiguration[] accounts)
	{
		int count = 0;
		if (Storage != null)
		{
			SuspendSave();
			try
			{
				if (accounts != null)
				{
					foreach (RecipientConfiguration account in accounts)
					{
						RemoveSection(ResourceStrings2.GetString(694532105) + count.ToString());
						account.Storage = Storage.AddSection(ResourceStrings2.GetString(694532105) + count.ToString());
						count++;
					}
				}
				Write(ResourceStrings2.GetString(694532122), count);
			}
			finally
			{
				ResumeSave();
			}
		}
		this.accounts = accounts;
	}

	public AccountTag[] GetAccountTags()
	{
		return accountTags.Values;
	}

	public void SetAccountTags(AccountTag[] tags)
	{
		accountTags.Values = tags;
		// Null tags pass null into the join; otherwise the tag ids are joined with the separator.
		WriteIfNotNull(ResourceStrings2.GetString(694532136), ArrayEx.Concat<int>(ResourceStrings2.GetString(694528568), tags?.Select(tag => tag.Id), true));
	}

	public string Name
	{
		get
		{
			// Each read of Name enumerates all recipients, which in Tags mode also queries the
			// access manager.
			IRecipientSettings[] recipients = EnumerateRecipients().ToArray();
			return string.Format(ResourceStrings2.GetString(694532155), recipients.Length);
		}
	}

	public string Description
	{
		get
		{
			return ResourceStrings2.GetString(694532179);
		}
	}

	public IEnumerable<IRecipientSettings> EnumerateRecipients()
	{
		RecipientConfiguration[] configured = GetAccounts();
		if (selectionMode == SelectionMode.Manual)
		{
			if (configured != null)
			{
				foreach (RecipientConfiguration account in configured)
					yield return account;
			}
		}
		else if (selectionMode == SelectionMode.Tags)
		{
			// In Tags mode, configured accounts pass only if their recipient type is GroupId;
			// tagged device accounts are added after them.
			RecipientFilter filter = new RecipientFilter();
			IAccessManager accessManager = AccessManager.GetInstance();
			filter.AccountTags = accountTags.Values;

			if (configured != null)
			{
				foreach (RecipientConfiguration account in configured)
				{
					if (account.GetRecipientType() == RECIPIENT_TYPE.GroupId)
						yield return account;
				}
			}

			// Without tags, no account lookup happens, so only the group recipients are yielded.
			if (filter.AccountTags != null && filter.AccountTags.Length != 0)
			{
				// Materialized with ToArray before the first yield, so the filter runs over the
				// account list once.
				IDeviceAccountSettings[] taggedAccounts = accessManager.Accounts.Get<IDeviceAccountSettings>().Where(filter.Matches).ToArray();
				foreach (IDeviceAccountSettings account in taggedAccounts)
					yield return new RecipientSettings(account);
			}
		}
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		// The base runs first, then every scalar key. Tag ids are split on commas. Both enums
		// parse case-insensitively, with Manual and None as fallbacks when the stored text does
		// not parse.
		id = ReadInteger(ResourceStrings2.GetString(694523773));
		enabled = ReadBoolean(ResourceStrings2.GetString(694527774));
		notifyOwner = ReadBoolean(ResourceStrings2.GetString(694532309));
		notifyAdmins = ReadBoolean(ResourceStrings2.GetString(694532327));
		messageText = ReadString(ResourceStrings2.GetString(694532315));
		maxCount = ReadInteger(ResourceStrings2.GetString(694532275));
		accountTags.Ids = ArrayEx.ExplodeInt(',', ReadString(ResourceStrings2.GetString(694532136)));
		if (!Enum.TryParse(ReadString(ResourceStrings2.GetString(694532271)), true, out selectionMode))
		{
			selectionMode = SelectionMode.Manual;
		}

		if (Enum.TryParse(ReadString(ResourceStrings2.GetString(694532255)), true, out ParseMode readParseMode))
		{
			parseMode = readParseMode;
		}
		else
		{
			parseMode = ParseMode.None;
		}

		// A section whose RecipientConfiguration constructor throws is logged and skipped, so
		// later entries shift down. For example, if count is 3 and section 1 fails, accounts holds
		// the entries from sections 0 and 2.
		int count = ReadInteger(ResourceStrings2.GetString(694532122));
		List<RecipientConfiguration> list = new List<RecipientConfiguration>(count);
		for (int i = 0; i < count; i++)
		{
			try
			{
				RecipientConfiguration account = new RecipientConfiguration(GetSection(ResourceStrings2.GetString(694532105) + i.ToString()));
				list.Add(account);
			}
			catch (Exception ex)
			{
				BosMonLog.WriteException(LogSeverity.Error, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694527847), ex);
			}
		}
		accounts = list.ToArray();
	}

	/// <summary>
	/// Enums are written by name, matching the Enum.TryParse calls in ReadConfiguration.
	/// </summary>
	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		Write(ResourceStrings2.GetString(694523773), id);
		Write(ResourceStrings2.GetString(694527774), enabled);
		Write(ResourceStrings2.GetString(694532309), notifyOwner);
		Write(ResourceStrings2.GetString(694532327), notifyAdmins);
		Write(ResourceStrings2.GetString(694532315), messageText);
		Write(ResourceStrings2.GetString(694532275), maxCount);
		Write(ResourceStrings2.GetString(694532271), selectionMode.ToString());
		Write(ResourceStrings2.GetString(694532136), ArrayEx.Concat(ResourceStrings2.GetString(694528568), accountTags.Ids));
		Write(ResourceStrings2.GetString(694532255), parseMode.ToString());
		if (accounts != null)
		{
			int count = 0;
			foreach (RecipientConfiguration account in accounts)
			{
				// Any existing numbered section is removed first, so each account is bound to a
				// freshly added section.
				if (SectionExists(ResourceStrings2.GetString(694532105) + count.ToString()))
				{
					RemoveSection(ResourceStrings2.GetString(694532105) + count.ToString());
				}
				account.Storage = AddSection(ResourceStrings2.GetString(694532105) + count.ToString());
				count++;
			}
			Write(ResourceStrings2.GetString(694532122), count);
			// The early return keeps the final write of 0, used for null accounts, from
			// overwriting the real count.
			return;
		}
		Write(ResourceStrings2.GetString(694532122), 0);
	}

	public override TKeyVal<bool>[] BoolVariables
	{
		get
		{
			// Enabled defaults to true, and both notify flags default to false.
			return Merge(base.BoolVariables, new TKeyVal<bool>[]
			{
				new TKeyVal<bool>(ResourceStrings2.GetString(694527774), true),
				new TKeyVal<bool>(ResourceStrings2.GetString(694532327), false),
				new TKeyVal<bool>(ResourceStrings2.GetString(694532309), false)
			});
		}
	}

	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			return Merge(base.IntVariables, new TKeyVal<int>[]
			{
				new TKeyVal<int>(ResourceStrings2.GetString(694523773), 0),
				new TKeyVal<int>(ResourceStrings2.GetString(694532122), 0),
				new TKeyVal<int>(ResourceStrings2.GetString(694532213), TelegramActionProvider.ComputeActionId()),
				new TKeyVal<int>(ResourceStrings2.GetString(694532275), 0)
			});
		}
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			// The parse mode default is the name "MarkdownV2", the selection default is "Manual",
			// and the tag list defaults to empty.
			return Merge(base.StringVariables, new TKeyVal<string>[]
			{
				new TKeyVal<string>(ResourceStrings2.GetString(694532315), ResourceStrings2.GetString(694532239)),
				new TKeyVal<string>(ResourceStrings2.GetString(694532255), ParseMode.MarkdownV2.ToString()),
				new TKeyVal<string>(ResourceStrings2.GetString(694532271), SelectionMode.Manual.ToString()),
				new TKeyVal<string>(ResourceStrings2.GetString(694532136), string.Empty)
			});
		}
	}

	public override TKeyVal<bool>[] Sections
	{
		get
		{
			// Pairs the account count key with the section prefix, the same pair SetAccounts,
			// ReadConfiguration and WriteConfiguration use for the numbered recipient sections.
			return Merge(base.Sections, CreateSectionNames(ResourceStrings2.GetString(694532122), ResourceStrings2.GetString(694532105)));
		}
	}

	public object Clone()
	{
		// MemberwiseClone is shallow, so the clone shares the accounts array, the tags object and
		// the provider; for example, SetAccountTags on the clone changes Values on the shared tags
		// object.
		return MemberwiseClone();
	}

	private sealed partial class RecipientFilter
	{
		/// <summary>
		/// Set from the action's tag values before filtering device accounts in Tags mode.
		/// </summary>
		public AccountTag[] AccountTags;

		/// <summary>
		/// Delegates to ArrayEx.Intersect with the filter's tags and the account's tags, and its
		/// result decides whether EnumerateRecipients yields that account.
		/// </summary>
		public bool Matches(IDeviceAccountSettings account) => ArrayEx.Intersect(AccountTags, account.Tags);
	}
}
