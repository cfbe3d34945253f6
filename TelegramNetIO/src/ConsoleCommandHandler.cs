/*
 * Exposes one console command, StartConnection, which calls into the TelegramBridge given to the
 * constructor and reports success.
 */
using BosMon.Console;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ConsoleCommandHandler : ConsoleBase
{
    private TelegramBridge engine;

    public ConsoleCommandHandler(TelegramBridge a)
    {
        this.engine = a;
    }

    /// <summary>
    /// Ignores its arguments and the token; unless the bridge call throws, it returns a successful
    /// result with empty text.
    /// </summary>
    private async Task<ConsoleResult> ExecuteAsync(string[] args, CancellationToken cancellationToken)
    {
        this.engine.GetAlarmEventSender();
        return new ConsoleResultAsString(true, string.Empty);
    }

    public override void RegisterMethods()
    {
        this.AddMethod("StartConnection", "Starts a connection to a Telegram Net exporter", "Encoding.TelegramNetIOPlugin.bb.FactAsync", new ConsoleMethodDelegateAsync(this.ExecuteAsync));
        base.RegisterMethods();
    }
}
