/*
 * Serves an HTTP API endpoint that runs a console command through the host's console handler and
 * returns the result serialized as XML or JSON. Each request is turned into
 * ConsoleRequestArguments by the factory passed to the base class. HandleGet awaits execution,
 * optionally prepends a fixed prefix when the writer factory's name matches, serializes the result
 * and responds with status 200.
 */
using static BosMon.BosMonClasses;
using BosMon.Console;
using BosMon.Data.Serialization;
using HttpPages.Handlers;
using HttpServer;
using HttpServer.Exceptions;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ConsoleApiPage : ApiPage<ConsoleApiPage.ConsoleRequestArguments>
{
    public sealed class ConsoleRequestArguments : ArgumentsParser
    {
        public readonly string command;

        public readonly string arguments;

        public readonly string[] argumentList;

        public ConsoleRequestArguments(IBosMonHttpListenerContext context)
        {
            // Fields are filled only for this one HTTP method; for any other method, command,
            // arguments and argumentList all stay null and nothing is thrown.
            if (context.Request.HttpMethod == StringTable.wa(757349227))
            {
                command = context.RequestFormDataValue(StringTable.wa(757349206));
                arguments = context.RequestFormDataValue("mode");
                // The numbered arguments are collected before the null checks, so a request
                // without a command still enumerates the form data before it is rejected.
                argumentList = GetFormArguments(context).ToArray();
                if (command == null)
                {
                    throw new BadRequestException("Script param not specified!");
                }
                if (arguments == null)
                {
                    throw new BadRequestException("Mode param not specified!");
                }
            }
        }

        /// <summary>
        /// Reads keys made of a fixed prefix plus 1, 2, 3 and so on, and stops at the first missing
        /// number. For example, keys numbered 1, 2 and 4 yield only two values.
        /// </summary>
        private IEnumerable<string> GetFormArguments(IBosMonHttpListenerContext context)
        {
            int index = 1;
            object value;
            // The cast requires the form-data dictionary to actually be a Dictionary<string,
            // object>.
            while (((Dictionary<string, object>)context.RequestFormDataDictionary).TryGetValue(StringTable.wa(757349244) + index.ToString(), out value))
            {
                yield return value.ToString();
                index++;
            }
        }
    }

    private readonly IBosMonSerializationWriterFactory writerFactory;

    private readonly string contentType;

    /// <summary>
    /// A console page named <paramref name="name"/> answering in the writer factory's format.
    /// </summary>
    public ConsoleApiPage(string name, IBosMonSerializationWriterFactory writerFactory)
        : base(context => new ConsoleRequestArguments(context))
    {
        this.writerFactory = writerFactory;
        // Any writer factory other than the XML one gets application/json as its content type.
        contentType = writerFactory is BosMonXmlSerializationWriterFactory ? "text/xml" : "application/json";
    }

    private async Task<IBosMonSerializable> ExecuteAsync(ConsoleRequestArguments request, CancellationToken cancellationToken)
    {
        return await Host.GetConsoleHandler().ExecuteMethodAsync(request.command, request.arguments, request.argumentList, cancellationToken).ConfigureAwait(false);
    }

    protected void SerializeResult(IBosMonSerializable result, StringBuilder builder)
    {
        writerFactory.CreateInstance().Serialize(result, builder);
    }

    public override async Task<HttpStatusCode?> HandleGet(IBosMonHttpListenerContext context, ConsoleRequestArguments request, CancellationToken cancellationToken)
    {
        StringBuilder builder = new StringBuilder();
        IBosMonSerializable result = await ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        // The prefix goes into the builder before serialization, so it leads the response body.
        if (writerFactory.Name == StringTable.wa(757349042))
        {
            builder.Append(StringTable.wa(757349052));
        }

        SerializeResult(result, builder);

        await context.RespondAsync(builder.ToString(), contentType, cancellationToken).ConfigureAwait(false);
        return HttpStatusCode.OK;
    }
}
