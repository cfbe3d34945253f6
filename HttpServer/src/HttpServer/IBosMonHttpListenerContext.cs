/*
 * Describes the per-request object that handlers receive. It exposes the underlying listener
 * request, response and context, along with parsed parts of the request: path pieces, verb, query
 * string, headers, form data, body and content type. It also carries the account tied to the
 * request and a family of response helpers. The Respond overloads differ by payload (string or
 * byte array), by whether a status code, cookies and extra headers are given, and by whether the
 * body is sent chunked. Each response helper takes a cancellation token, so callers can pass on
 * the one they were given.
 */
using BosMon;
using BosMon.UserManagement;
using Unosquare.Labs.EmbedIO;
using Unosquare.Net;
using Unosquare.Labs.EmbedIO.Constants;
using System.Net.Mime;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Collections;

namespace HttpServer
{
	public interface IBosMonHttpListenerContext
	{
		
		HttpListenerRequest Request { get; }
		HttpListenerResponse Response { get; }
		HttpListenerContext Context { get; }
		NameValueCollection QueryString { get; }
		string RequestHeader( string headerName );
		string RequestPath { get; }
		string RequestDirectory { get; }
		string RequestFilename { get; }
		string RequestFilenameExtension { get; }
		HttpVerbs RequestVerb { get; }
		string RequestFormDataValue( string key );
		string RequestBody();
		ContentType RequestContentType { get; }
		Dictionary<string, object> RequestFormDataDictionary { get; }

		Task WaitForCloseAsync( CancellationToken ct );
		IAccountSettings Account { get; }

		/// <summary>
		/// These shortcuts send fixed error statuses, while RespondAsync(int, string, ct) sends any
		/// other code with a description.
		/// </summary>
		Task RespondWithInternalServerErrorAsync( CancellationToken ct );
		Task RespondWithForbiddenAsync( CancellationToken ct );
		Task RespondWithBadRequestAsync( CancellationToken ct );
		Task RespondAsync( int code, string description, CancellationToken ct );
		Task RespondAsync( string text, string contentType, CancellationToken ct );
		/// <summary>
		/// Chunked variants take the same payload and content type as their buffered counterparts.
		/// </summary>
		Task RespondChunkedAsync( string text, string contentType, CancellationToken ct );
		Task RespondAsync( byte[] data, string contentType, CancellationToken ct );
		Task RespondChunkedAsync( byte[] data, string contentType, CancellationToken ct );
		Task RespondAsync( string content, string contentType, ICollection cookies, NameValueCollection headers, CancellationToken ct );
		Task RespondAsync( int statusCode, string statusDescription, string content, string contentType, ICollection cookies, NameValueCollection headers, CancellationToken ct );
		Task RespondAsync( byte[] data, string contentType, ICollection cookies, NameValueCollection headers, CancellationToken ct );
		Task RespondAsync( int statusCode, string statusDescription, byte[] data, string contentType, ICollection cookies, NameValueCollection headers, CancellationToken ct );
		Task RespondChunkedAsync( int statusCode, string statusDescription, string data, string contentType, ICollection cookie, NameValueCollection headers, CancellationToken ct );
		Task RespondChunkedAsync( int statusCode, string statusDescription, byte[] data, string contentType, ICollection cookie, NameValueCollection headers, CancellationToken ct );
	}
}
