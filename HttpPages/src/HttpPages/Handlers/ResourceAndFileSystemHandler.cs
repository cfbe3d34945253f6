using HttpServer;
using System.Threading.Tasks;
using System.Net;
using System.Threading;
using BosMon;

namespace HttpPages.Handlers
{
    /// <summary>
    /// Fallback request hanlders
    /// </summary>
    public class ResourceAndFileSystemHandler
	{
		private bool firstResource;

		private string[] allowedFiles;

		private FilesystemHandler filesystem;

		private ResourceFilesHandler resourceFilesHandler;

		private string uriPath;

		/// <summary>
		/// Ctor
		/// </summary>
		public ResourceAndFileSystemHandler(ResourceFilesHandler resourceFileHandler, FilesystemHandler filesystemHandler, string uriPath)
		{
			resourceFilesHandler = resourceFileHandler;
			filesystem = filesystemHandler;
			this.uriPath = uriPath;
			// Normalizes the path so it always ends with the suffix, adding the other string first
			// when that is missing too.
			if (!this.uriPath.EndsWith(Xstrings.jr(1460392578)))
			{
				if (!this.uriPath.EndsWith(Xstrings.jr(1460392586)))
				{
					this.uriPath += Xstrings.jr(1460392586);
				}
				this.uriPath += Xstrings.jr(1460392578);
			}
		}

		/// <summary>
		/// Gets/sets if resource has to be asked first
		/// </summary>
		public bool ResourceFirst
		{
			get
			{
				return firstResource;
			}
			set
			{
				firstResource = value;
			}
		}

		/// <summary>
		/// Gets/sets if files are restricted
		/// </summary>
		public string[] AllowedFiles
		{
			get
			{
				return allowedFiles;
			}
			set
			{
				allowedFiles = value;
			}
		}

		/// <summary>
		/// registers handler
		/// </summary>
		public void Register(IHttpModuleHandler moduleHandler)
		{
			moduleHandler.Add(uriPath, BosMonHttpRequestEventHandlerAsync);
		}
		/// <summary>
		/// unregisters handler
		/// </summary>
		public virtual void Unregister(IHttpModuleHandler handler)
		{
			handler.Remove(uriPath);
		}
		/// <summary>
		/// Http request event handler
		/// </summary>
		public async Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
		{
			// Whichever source is asked first wins; a null or NotFound status means not handled and
			// passes the request to the other source.
			if (firstResource)
			{
				// The second source is awaited only when the first returns null or NotFound.
				return (await resourceFilesHandler.BosMonHttpRequestEventHandlerAsync(context, ct).ConfigureAwait(continueOnCapturedContext: false)) is HttpStatusCode code && code != HttpStatusCode.NotFound ? code : (await filesystem.BosMonHttpRequestEventHandlerAsync(context, ct).ConfigureAwait(continueOnCapturedContext: false));
			}
			return (await filesystem.BosMonHttpRequestEventHandlerAsync(context, ct).ConfigureAwait(continueOnCapturedContext: false)) is HttpStatusCode status && status != HttpStatusCode.NotFound ? status : (await resourceFilesHandler.BosMonHttpRequestEventHandlerAsync(context, ct).ConfigureAwait(continueOnCapturedContext: false));
		}
	}
}
