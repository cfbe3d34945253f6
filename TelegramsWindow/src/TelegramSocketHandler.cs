using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using HttpPages.Channels;
using HttpPages.Handlers;
using HttpPages.Serializable;

/// <summary>
/// Web socket controller for the telegram window: replays stored telegrams to a client, then
/// forwards each newly processed telegram while the socket stays open.
/// </summary>
internal sealed class TelegramSocketHandler :
    BosMonWsControllerBase
{
    /// <summary>
    ///     Winform's telegram manager.
    /// </summary>
    private readonly TelegramsForm mTelegramsManager;

    /// <summary>
    ///     Channel web socket arguments.
    /// </summary>
    private GenericChannelArguments mChannelArguments;


    /// <summary>
    ///     Construct the object.
    /// </summary>
    /// <param name="telegramsManager">
    ///     Telegram manager.
    /// </param>
    public TelegramSocketHandler( TelegramsForm telegramsManager )
    {
        // A null manager fails here, so every later method can use it without checking.
        this.mTelegramsManager = telegramsManager   // (may throw an ArgumentNullException exception)
                                 ?? throw new BosMonArgumentNullException( nameof( telegramsManager ) )
            ;
    }



    /// <summary>
    ///     Handle request.
    /// </summary>
    /// <param name="token">
    ///     Cancellation token.
    /// </param>
    /// <returns>
    ///     Task to await.
    /// </returns>
    public override async Task<HttpStatusCode?> HttpRequestAsync(
        CancellationToken token
    )
    {
        // send existing telegrams
        var writer = SerializationWriterFactory.CreateInstance();

        // The arguments are stored in a field because the new-telegram handler reads their
        // extensions later, after this method has returned.
        mChannelArguments = new GenericChannelArguments( HttpContext );
        var info = new TelegramSerializationAdditionalInfo( mChannelArguments.Extensions, 0x10000000u );


        // Each stored telegram is sent as its own response write, oldest first as ordered by
        // EnumerateTelegrams.
        foreach ( var desc in EnumerateTelegrams( mChannelArguments ) )
        {
            var result = writer.Serialize( desc, desc.GetSerializedObjectName( info ), info );

            await this.RespondAsync( result ).ConfigureAwait( false );
        }

        // Return 200 if everything went fine with closing the connection
        return HttpStatusCode.OK;
    }


    /// <summary>
    ///     React to web socket that was being opened.
    /// </summary>
    /// <param name="token">
    ///     Cancellation token.
    /// </param>
    /// <returns>
    ///     Task to await.
    /// </returns>
    public override async Task WebsocketOpenedAsync( CancellationToken token )
    {
        // Subscribing before the replay means a telegram processed during the replay is still
        // forwarded, but it may then reach the client twice.
        Subscribe();

        var writer = SerializationWriterFactory.CreateInstance();
        // This must be set before the first new-telegram callback runs, because the handler
        // dereferences it; otherwise that callback throws and only logs.
        mChannelArguments = new GenericChannelArguments( HttpContext );
        var info = new TelegramSerializationAdditionalInfo( mChannelArguments.Extensions, 0x10000000u );

        // send existing telegrams
        foreach ( var desc in EnumerateTelegrams( mChannelArguments ) )
        {
            var existing = writer.Serialize( desc, desc.GetSerializedObjectName( info ), info );

            await this.SendWebSocketAsync( existing ).ConfigureAwait( false );
        }

        // send 'live' telegram
        var result = writer.Serialize( new LiveTelegram( DateTime.UtcNow ) );

        // The live marker follows the replay, so the client can tell stored history apart from
        // real-time telegrams.
        await this.SendWebSocketAsync( result ).ConfigureAwait( false );
    }


    /// <summary>
    ///     React to web socket that was closed.
    /// </summary>
    /// <param name="token">
    ///     Cancellation token.
    /// </param>
    /// <returns>
    ///     Task to await.
    /// </returns>
    public override async Task WebsocketClosedAsync( CancellationToken token )
    {
        // Removing the handler stops the form from sending to a closed socket and from keeping
        // this controller alive.
        Unsubscribe();
    }



    /// <summary>
    ///     Subscribe to new telegrams.
    /// </summary>
    private void Subscribe()
    {
        this.mTelegramsManager.AddRowProcessedHandler( TelegramsManagerNewTelegramHandlerTask );
    }


    /// <summary>
    ///     React to what was received.
    /// </summary>
    /// <param name="sender">
    ///     Sender.
    /// </param>
    /// <param name="args">
    ///     Transferred information.
    /// </param>
    private async void TelegramsManagerNewTelegramHandlerTask( object sender, ITelegramView args )
    {
        try
        {
            var writer = SerializationWriterFactory.CreateInstance();
            var info = new TelegramSerializationAdditionalInfo( mChannelArguments.Extensions, 0x10000000u );

            var result = writer.Serialize( args, args.GetSerializedObjectName( info ), info );

            await SendWebSocketAsync( result ).ConfigureAwait( false );
        }
        catch ( Exception e )
        {
            BosMonLog.WriteException( LogSeverity.Error, nameof( TelegramSocketHandler ), "process new telegram", e );
        }
    }


    /// <summary>
    ///     Unsubscribe from event.
    /// </summary>
    private void Unsubscribe()
    {
        this.mTelegramsManager.RemoveRowProcessedHandler( TelegramsManagerNewTelegramHandlerTask );
    }


    /// <summary>
    ///     Query telegrams from the telegram manager.
    /// </summary>
    /// <param name="channelArguments">
    ///     Channel arguments.
    /// </param>
    /// <returns>
    ///     Telegram descriptions.
    /// </returns>
    protected IEnumerable<IBosMonSerializable> EnumerateTelegrams( GenericChannelArguments channelArguments )
    {
        // Items are inserted at the front, which reverses the manager's enumeration order for the
        // client.
        var telegrams = new LinkedList<ITelegramView>();

        // - descriptions since timestamp
        if ( channelArguments.Since >= 0 )
        {
            foreach ( var telegramItem in mTelegramsManager.GetTelegramList().GetItemsSince( channelArguments.Since ) )
            {
                // Flag 1 marks a repeated telegram; these are skipped unless the client asked for
                // repetitions.
                if ( channelArguments.SendRepeatitions || !telegramItem.GetTelegram().IsFlagSet( 1u ) )
                    telegrams.AddFirst( telegramItem );
            }
        }

        // - descriptions by number
        else if ( channelArguments.Num > 0 )
        {
            var num = channelArguments.Num;

            foreach ( var telegramItem in mTelegramsManager.GetTelegramList() )
            {
                if ( channelArguments.SendRepeatitions || !telegramItem.GetTelegram().IsFlagSet( 1u ) )
                {
                    telegrams.AddFirst( telegramItem );

                    // Only telegrams that are actually included count towards the limit. For
                    // example, with Num = 3 and repeats excluded, the loop scans until three
                    // non-repeats are found.
                    if ( --num <= 0 )
                        break;
                }
            }
        }

        foreach ( var telegramItem in telegrams )
            yield return telegramItem;
    }
}
