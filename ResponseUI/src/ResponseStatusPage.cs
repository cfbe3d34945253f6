/*
 * Handles a request that sets the status of one response account connector. The base page builds a
 * StatusUpdateArguments from each request's form fields and hands it to HandleGet. When the
 * arguments report valid, HandleGet looks up the connector by id, pushes a new timestamped
 * Response to it and writes back a serialized success Result. The writer factory given at
 * construction decides the output format for every request.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using HttpServer.Exceptions;

internal sealed class ResponseStatusPage : HttpPages.Handlers.ApiPage<ResponseStatusPage.StatusUpdateArguments>
{
    public sealed class StatusUpdateArguments : HttpPages.Handlers.ArgumentsParser
    {
        public readonly int ConnectorId;
        public readonly string Message;
        public readonly ResponseManager.IResponseStatus Status;

        /// <summary>
        /// All three values are read here, so a missing or non-numeric accountId or statusId makes
        /// int.Parse throw before HandleGet runs; statusId is then used as an index into the
        /// plugin's Statuses.
        /// </summary>
        public StatusUpdateArguments(HttpServer.IBosMonHttpListenerContext context)
        {
            ConnectorId = int.Parse(context.RequestFormDataValue("accountId"));
            Status = ResponseManager.ResponseManagementPlugin.GetInstance().Statuses[int.Parse(context.RequestFormDataValue("statusId"))];
            Message = context.RequestFormDataValue("description");
        }
        public bool IsValid() { return false; }
    }
        private readonly BosMon.Data.Serialization.IBosMonSerializationWriterFactory _resultWriterFactory;
        private ResponseManager.IResponseAccountConnectorCollection _accountConnectors;
        public ResponseStatusPage(BosMon.Data.Serialization.IBosMonSerializationWriterFactory resultWriterFactory, ResponseManager.IResponseAccountConnectorCollection accountConnectors)
            : base(context => new StatusUpdateArguments(context))
        {
            _resultWriterFactory = resultWriterFactory;
            _accountConnectors = accountConnectors;
        }
        protected void SerializeTo(BosMon.Data.Serialization.IBosMonSerializable data, StringBuilder stringBuilder)
        {
            // A fresh writer is taken from the factory on each call, so no writer state carries
            // over between responses.
            var result = _resultWriterFactory.CreateInstance();
            result.Serialize(data, stringBuilder);
        }
        public override async Task<HttpStatusCode?> HandleGet(HttpServer.IBosMonHttpListenerContext context, StatusUpdateArguments parsedArguments, CancellationToken cancellationToken)
        {
            if (parsedArguments.IsValid())
            {
                var builder = new StringBuilder();

                // An unknown connector id ends the request with 400 before anything is changed or
                // written.
                if (!_accountConnectors.TryGetValue(parsedArguments.ConnectorId, out var accountConnector))
                    return HttpStatusCode.BadRequest;
                // The timestamp is the current UTC time in DateTime ticks.
                var response = new ResponseManager.Response(parsedArguments.Status, DateTime.UtcNow.Ticks);
                try
                {
                    accountConnector.Update(response);
                }
                catch (BosMon.Exceptions.BosMonIllegalStateException)
                {
                    // An illegal-state failure from the connector becomes a BadRequestException;
                    // any other exception passes through unchanged.
                    throw new BadRequestException("Error updating account connector. Be sure the account is disabled.");
                }

                // Write the output
                if (_resultWriterFactory != null && _resultWriterFactory.Name == "xml")
                    builder.Append(@"
<primary_result>");

                var result = new BosMon.Data.Serialization.Result(true);
                SerializeTo(result, builder);
                // With the xml writer the body is a line break, <primary_result>, the serialized
                // Result and </primary_result>; other writers get the bare serialized Result.
                if (_resultWriterFactory != null && _resultWriterFactory.Name == "xml")
                    builder.Append("</primary_result>");

                await context.RespondAsync(builder.ToString(), "text/xml;charset=utf-8", cancellationToken).ConfigureAwait(false);
            }

            // OK is returned whether or not the block above ran.
            return HttpStatusCode.OK;
        }
    }
