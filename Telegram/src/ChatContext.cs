/*
 * Holds what the bot knows about one Telegram chat. The chat id lives in the shared StateSection's
 * offset, while the chat, its member count and the bot's own membership are cached fields that
 * LoadChatInfoAsync fills. Until that load finishes, the title reads as empty, the count as zero
 * and IsAdministrator as false.
 */
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;

/// <summary>
/// Information about a chat the bot takes part in
/// </summary>
internal sealed class ChatContext
{
    private TelegramBotSource source;
    private StateSection state;
    private int memberCount;
    private ChatMember member;
    private Chat chat;

    public ChatContext(TelegramBotSource source, StateSection state)
    {
        if (source == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.source = source;
        if (state == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.state = state;
    }

    public string GetChatTitle()
    {
        if (chat == null)
        {
            return string.Empty;
        }
        return chat.Title;
    }

    public int GetMemberCount()
    {
        return memberCount;
    }

    /// <summary>
    /// Reports on the bot's own membership, because LoadChatInfoAsync asks for the member with the
    /// bot user's id.
    /// </summary>
    public bool IsAdministrator()
    {
        if (member == null)
        {
            return false;
        }
        return member.Status == ChatMemberStatus.Administrator;
    }

    public long GetChatId()
    {
        return state.GetOffset();
    }

    public void SetChatId(long chatId)
    {
        state.SetOffset(chatId);
    }

    public ChatMember GetChatMember()
    {
        return member;
    }

    public Chat GetChat()
    {
        return chat;
    }

    public StateSection GetChatTarget()
    {
        return state;
    }

    public async Task LoadChatInfoAsync(CancellationToken cancellation)
    {
        // These are three requests made one after another, each with the current chat id; if one
        // throws, fields set by earlier requests keep their new values and the rest stay as they
        // were.
        chat = await source.GetBotClient().GetChat(GetChatId(), cancellation).ConfigureAwait(false);
        memberCount = await source.GetBotClient().GetChatMemberCount(GetChatId(), cancellation).ConfigureAwait(false);
        member = await source.GetBotClient().GetChatMember(GetChatId(), source.GetBotUser().Id, cancellation).ConfigureAwait(false);
    }
}
