/*
 * Background job that sends the Coordinates field as a location pin to its chat, wrapping the send
 * between Activate and Finish and returning Finish's result.
 */
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Location;
using Telegram.Bot;

/// <summary>
/// Sends a location to the chat
/// </summary>
internal sealed class LocationCommand : BackgroundJob
{
    public GeoCoordinates Coordinates;

    public LocationCommand(TelegramBotSource source, long chatId, System.DateTime deadline) : base(source, chatId, deadline)
    {
    }

    public override async Task<CommandResult> ExecuteAsync(CancellationToken cancellation)
    {
        Activate();
        ITelegramBotClient client = owner.GetBotClient();
        // Latitude and longitude are narrowed from their stored type to float for the call.
        await client.SendLocation(GetChatId(), (float)Coordinates.Latitude, (float)Coordinates.Longitude, cancellationToken: cancellation).ConfigureAwait(false);
        return Finish();
    }
}
