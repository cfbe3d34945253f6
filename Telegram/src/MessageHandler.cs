/*
 * Handles plain messages that are not commands by setting the default response and returning no
 * cache item, so callers get null for every such message.
 */
using System.Threading;
using System.Threading.Tasks;
using BosMon.UserManagement;
using Telegram.Bot.Types;

/// <summary>
/// Handler for messages that are not a command
/// </summary>
internal sealed partial class MessageHandler : CommandHandler
{
    public MessageHandler() : base(null)
    {
    }

    public override async Task<CacheItem> HandleAsync(TelegramBotSource source, IDeviceAccountSettings settings, Message message, CancellationToken cancellation)
    {
        SetDefaultResponse();
        return null;
    }

    /// <summary>
    /// Cache entry that holds a message origin together with a title and a description.
    /// </summary>
    private sealed class MessageResult : CacheItem
    {
        public MessageOrigin Origin;
        public string Title;
        public string Description;
    }
}
