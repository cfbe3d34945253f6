/*
 * Answers every HTTP request with a null status and does no work, leaving path registration to the
 * base page class.
 */
using HttpServer;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using BosMon.Logger;

namespace HttpPages.Handlers
{
	/// <summary>
	/// Creats rest api endpoint
	/// </summary>
	public class HtmlPage : HttpPageBase
	{
		public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
		{
            return null;
        }
	}
}
