/*
 * Appends one text line per HTTP request to a log file that is opened in append mode at
 * construction. A single-slot semaphore serializes WriteLogAsync against Close, so lines never
 * interleave and disposal waits for a write already in progress. After disposal the writer is null
 * and later writes are silently skipped.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BosMon.UserManagement;
using HttpServer;

internal sealed class RequestLogWriter : IDisposable {

	/// <summary>
	/// Copied onto each StreamWriter created by Open and applied immediately by SetAutoFlush.
	/// </summary>
	private bool autoFlush;

	private readonly string path;

	private StreamWriter writer;

	private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);

	private bool disposed;

	public RequestLogWriter(string path) {
		this.path = path ?? throw new BosMon.Exceptions.BosMonArgumentNullException();
		Open();
	}

	public bool IsAutoFlush() {
		return autoFlush;
	}

	public void SetAutoFlush(bool value) {
		autoFlush = value;
		// Read into a local once; after Close it is null and only the stored flag changes.
		StreamWriter current = writer;
		if (current != null) {
			current.AutoFlush = value;
		}
	}

	private void Open() {
		StreamWriter newWriter = new StreamWriter(path, append: true) {
			AutoFlush = autoFlush
		};
		writer = newWriter;
	}

	private void Close() {
		writeLock.Wait();
		try {
			if (writer != null) {
				writer.Close();
				writer = null;
			}
		} finally {
			writeLock.Release();
		}
	}

	/// <summary>
	/// Builds the line from the remote address, the user, the local timestamp, the method, the full
	/// URL, the protocol version, the status code, the response length and the user agent, joined
	/// by resolved separators. The ident and referer fields are fixed placeholders.
	/// </summary>
	private static string FormatEntry(DateTime timestamp, BmHttpListenerContext context) {
		string address = context.Request.RemoteEndPoint.Address.ToString();
		string ident = StringResolver.Resolve(-712198003);
		// A missing account, or one whose login name matches the resolved value, is logged with
		// the placeholder instead of its user name.
		string user = (context.Account == null || ((IUserName)context.Account).LoginName.Equals(StringResolver.Resolve(-712206298))) ? StringResolver.Resolve(-712198003) : context.Account.UserName;
		string httpMethod = context.Request.HttpMethod;
		string httpUrl = context.Request.Url.ToString();
		string protocol = StringResolver.Resolve(-712198027) + context.Request.ProtocolVersion.ToString();
		string userAgent = context.Request.UserAgent;
		string status = context.Response.StatusCode.ToString();
		string referer = StringResolver.Resolve(-712198003);
		return address + StringResolver.Resolve(-712198047) + ident + StringResolver.Resolve(-712198039) + user + StringResolver.Resolve(-712198063)
			+ timestamp.ToString(StringResolver.Resolve(-712198053)) + StringResolver.Resolve(-712198047)
			+ timestamp.ToString(StringResolver.Resolve(-712198088)).Replace(StringResolver.Resolve(-712210915), string.Empty)
			+ StringResolver.Resolve(-712198110) + httpMethod + StringResolver.Resolve(-712198047) + httpUrl + StringResolver.Resolve(-712198100)
			+ protocol + StringResolver.Resolve(-712198047) + status + StringResolver.Resolve(-712198047) + context.Response.ContentLength64.ToString()
			+ StringResolver.Resolve(-712198121) + referer + StringResolver.Resolve(-712198114) + userAgent + StringResolver.Resolve(-712198039);
	}

	public async Task WriteLogAsync(DateTime timestamp, BmHttpListenerContext context) {
		await writeLock.WaitAsync().ConfigureAwait(false);
		try {
			StreamWriter current = writer;
			if (current != null) {
				await current.WriteLineAsync(FormatEntry(timestamp, context)).ConfigureAwait(false);
			}
		} finally {
			writeLock.Release();
		}
	}

	public void Dispose() {
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag turns repeated Dispose calls into no-ops, so Close runs only on the first
	/// call.
	/// </summary>
	private void Dispose2(bool disposing) {
		if (!disposed) {
			if (disposing) {
				Close();
			}
			disposed = true;
		}
	}
}
