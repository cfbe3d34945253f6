/*
 * Serves page data on HTTP GET. A writer from the held factory serializes the data into one
 * string. That string is sent with the held format and caching turned off, and the request is
 * answered with 200.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;
using HttpPages.Handlers;
using HttpServer;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Collections.Specialized;

internal sealed partial class SerializingApiPage : ApiPage<SerializingApiPage.ApiRequest>
{
	readonly IBosMonSerializationWriterFactory writerProvider;
	readonly string format;
	readonly TaggedSerializable pageData;

	protected void SerializeInto (IBosMonSerializable serializable, StringBuilder sb)
	{
		var writer = writerProvider.CreateInstance();
		writer.Serialize(serializable, sb);
	}

	protected TaggedSerializable GetPageData ()
	{
		return pageData;
	}

	public override async Task<HttpStatusCode?> HandleGet (IBosMonHttpListenerContext context, ApiRequest args, CancellationToken cancellationToken)
	{
		var headers = new NameValueCollection();
		var sb = new StringBuilder();
		var pageData = GetPageData();

		// When the factory's name matches the JSON serializer's, an opening brace is written
		// before the serialized data; any other writer gets none.
		if (writerProvider?.Name == JSONSerializer.Name)
			sb.Append('{');

		SerializeInto(pageData, sb);

		headers.Add("Cache-Control", "no-store");

		await context.RespondAsync(sb.ToString(), format, null, headers, cancellationToken).ConfigureAwait(false);
		return HttpStatusCode.OK;
	}
}
