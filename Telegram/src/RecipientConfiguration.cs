/*
 * Stores whom a Telegram message goes to, as a recipient type plus one long value whose meaning
 * depends on that type: a chat or group id, or, for accounts, the key of an account in
 * AccessManager. TryGetChatId turns any type into a sendable chat id, while GetAccountSettings and
 * GetGroupChat resolve the stored value to live objects and throw when called for the wrong type.
 * Both values are persisted through the configuration storage, with -1 as the default id.
 */
using System;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.UserManagement;
using TelegramBot.Prefs;

/// <summary>
/// Settings for the receiver of messages
/// </summary>
internal sealed class RecipientConfiguration : BosMonConfiguration, IRecipientSettings, ICloneable
{
    private RECIPIENT_TYPE recipientType;
    /// <summary>
    /// -1 marks that no chat is chosen, and it matches the default declared in LongVariables.
    /// </summary>
    private long chatId = -1L;

    public RecipientConfiguration()
    {
    }

    public RecipientConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    private RecipientConfiguration(RecipientConfiguration other)
    {
        chatId = other.chatId;
        recipientType = other.recipientType;
    }

    public RECIPIENT_TYPE GetRecipientType()
    {
        return recipientType;
    }

    public void SetRecipientType(RECIPIENT_TYPE type)
    {
        recipientType = type;
        // Writes the enum name, the same form that ReadConfiguration parses back.
        WriteIfNotNull(ResourceStrings2.GetString(694532519), type.ToString());
    }

    /// <summary>
    /// For ChatId and GroupId the stored value is returned as is, and for Account the account's
    /// AccountActivity extension supplies the id; any other type, a missing account or a missing
    /// extension yields false with id 0.
    /// </summary>
    public bool TryGetChatId(out long id)
    {
        if (recipientType == RECIPIENT_TYPE.ChatId || recipientType == RECIPIENT_TYPE.GroupId)
        {
            id = chatId;
            return true;
        }
        if (recipientType == RECIPIENT_TYPE.Account)
        {
            IAccountSettings account = GetAccountSettings();
            if (account != null)
            {
                AccountActivity activity;
                if (account.Extensions.TryGetValue<AccountActivity>(ResourceStrings2.GetString(694523756), out activity))
                {
                    id = activity.AccountId();
                    return true;
                }
            }
        }
        id = 0L;
        return false;
    }

    public IAccountSettings GetAccountSettings()
    {
        if (recipientType != RECIPIENT_TYPE.Account)
        {
            throw new BosMonInternalException(ResourceStrings2.GetString(694532540));
        }
        IAccountCollection accounts = AccessManager.GetInstance().Accounts;
        IAccountSettings settings;
        // The stored long is cast to int to serve as the account key.
        if (accounts.TryGetValue<IAccountSettings>((int)chatId, out settings))
        {
            return settings;
        }
        return null;
    }

    public ChatContext GetGroupChat()
    {
        if (recipientType != RECIPIENT_TYPE.GroupId)
        {
            throw new BosMonInternalException(ResourceStrings2.GetString(694532499));
        }
        // Returns null when no monitor is running or when it has no session for this chat id.
        TelegramBotSource source = TelegramBotIntegration.GetInstance().GetMonitor();
        if (source != null)
        {
            ChatContext chat;
            if (source.GetChatSessions().TryGetValue(chatId, out chat))
            {
                return chat;
            }
        }
        return null;
    }

    public long GetChatId()
    {
        return chatId;
    }

    public void SetChatId(long id)
    {
        chatId = id;
        WriteIfNotNull(ResourceStrings2.GetString(694532545), id);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        chatId = Storage.ReadLong(ResourceStrings2.GetString(694532545));
        // Parsing ignores case, and Enum.Parse throws when the stored text names no member.
        recipientType = (RECIPIENT_TYPE)Enum.Parse(typeof(RECIPIENT_TYPE), Storage.ReadString(ResourceStrings2.GetString(694532519)), true);
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Storage.Write(ResourceStrings2.GetString(694532545), chatId);
        Storage.Write(ResourceStrings2.GetString(694532519), recipientType.ToString());
    }

    public override TKeyVal<long>[] LongVariables
    {
        get
        {
            TKeyVal<long>[] variables = new TKeyVal<long>[] { new TKeyVal<long>(ResourceStrings2.GetString(694532545), -1L) };
            // Appends this class's default to the defaults of the base class.
            return Merge(base.LongVariables, variables);
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            TKeyVal<string>[] variables = new TKeyVal<string>[] { new TKeyVal<string>(ResourceStrings2.GetString(694532519), string.Empty) };
            return Merge(base.StringVariables, variables);
        }
    }

    public object Clone()
    {
        // The private copy constructor copies only the chat id and the recipient type.
        return new RecipientConfiguration(this);
    }
}
