/*
 * Renders a compiled template as the response for a single URI. Register adds the request handler
 * to a module handler under that URI, and Unregister removes it again. A flag turns repeated
 * Register or Unregister calls into no-ops. Each request runs the template with the variables from
 * GetVariables, writes the text with the configured content type and reports OK.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using BosMon.Log;
using HttpPages.Templates;
using HttpServer;
using HttpServer.Exceptions;

namespace HttpPages.Handlers
{
	public class TemplateFileHandler
	{
		private readonly ICompiledTemplate template;
		private readonly string contentType;
		private readonly string uri;
		/// <summary>
		/// Records whether the handler is currently added under the URI, so Unregister only removes
		/// what Register added.
		/// </summary>
		private bool isRegistered;

		public TemplateFileHandler(string uri, ICompiledTemplate template, string contentType)
		{
			this.uri = uri;
			this.contentType = contentType;
			this.template = template;
		}

		public bool IsRegistered => isRegistered;

		private void SetRegistered(bool val) => isRegistered = val;

		public virtual void Register(IHttpModuleHandler moduleHandler)
		{
			if (!IsRegistered)
			{
				moduleHandler.Add(uri, BosMonHttpRequestEventHandlerAsync);
				SetRegistered(true);
			}
		}

		public virtual void Unregister(IHttpModuleHandler moduleHandler)
		{
			if (IsRegistered)
			{
				moduleHandler.Remove(uri);
				SetRegistered(false);
			}
		}

		/// <summary>
		/// The base version returns null, so the template runs without variables; subclasses
		/// override this to supply values for each request.
		/// </summary>
		protected virtual IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context, CancellationToken ct)
		{
			return null;
		}

		/// <summary>
		/// Asynchronous event handler for http requests.
		/// </summary>
		/// <param name="context">Object containing http request.</param>
		/// <param name="ct">Cancellation token.</param>
		/// <returns>HTTP status code for http response.</returns>
		public virtual async Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync(IBosMonHttpListenerContext context,
			CancellationToken ct)
		{
			var result = template.RunTemplate(GetVariables(context, ct));
			await context.RespondAsync(result, contentType, ct).ConfigureAwait(false);
			// OK is returned only after the response is written; an exception from the template or
			// from RespondAsync is not caught here and leaves this method.
			return HttpStatusCode.OK;
		}
	}
}
