/*
 * Serves files embedded in an assembly over HTTP, mapping case-insensitive request paths to
 * resource names and content types. A constructor fills the path table either from a CSV resource
 * or from path/resource pairs, where a pair ending in "/" on both sides maps a whole resource
 * folder. Register adds one route per table key to a module handler, and every route calls
 * BosMonHttpRequestEventHandlerAsync. That handler prefers a "<path>.gz" entry when the client
 * accepts gzip and otherwise uses the exact path. SendAsync adds a content-hash ETag and answers
 * 304 when the client already holds that tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HttpServer;
using BosMon.Exceptions;
using BosMon.Utils;

namespace HttpPages.Handlers
{
	/// <summary>
	/// Pairs the assembly resource to read with the Content-Type sent for it.
	/// </summary>
	public class ResourceFile
	{
		public readonly string ResourceName;
		public readonly string ContentType;

		public ResourceFile(string resourceName, string contentType)
		{
			ResourceName  = resourceName;
			ContentType   = contentType;
		}
	}

	public class ResourceFilesHandler
	{
		private Assembly assembly;
		/// <summary>
		/// Keys are request paths compared without case, so Add throws on two keys differing only
		/// in case.
		/// </summary>
		private Dictionary<string, ResourceFile> resourceFiles = new Dictionary<string, ResourceFile>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Guards Register and Unregister so that routes are added or removed only once per state
		/// change.
		/// </summary>
		private bool isProcessRequestAddedToModuleHandler = false;

		public ResourceFilesHandler(Assembly assembly, string csvResource)
		{
			if (assembly == null || csvResource == null)
			{
				throw new BosMonArgumentNullException();
			}

			this.assembly = assembly;

			// Each row is either "path,resource" or "path,resource,contentType"; other non-empty
			// row sizes throw.
			CSVReader csvReader = new CSVReader(BosMon.IO.Assembly.GetResourceAsString(assembly, csvResource, Encoding.UTF8));
			List<string> record;

			while ((record = csvReader.ReadRow()) != null)
			{
				if (record.Count == 0)
				{
					// ignore empty row
				}
				else if (record.Count == 2)
				{
					// With two columns the content type is guessed from the request path, not from
					// the resource name.
					resourceFiles.Add(record[0], new ResourceFile(record[1], HttpServer.Utils.GetContentType(record[0])));
				}
				else if (record.Count == 3)
				{
					resourceFiles.Add(record[0], new ResourceFile(record[1], record[2]));
				}
				else
				{
					throw new BosMonFormatException();
				}
			}
		}

		public ResourceFilesHandler(Assembly assembly, Tuple<string, string>[] resources)
		{
			if (assembly == null || resources == null)
			{
				throw new BosMonArgumentNullException();
			}

			this.assembly = assembly;

			foreach (Tuple<string, string> resource in resources)
			{
				// Example: ("/static/", "res/") trims both to "/static" and "res"; a resource
				// "res/app.js" yields file "/app.js", key "/static/app.js" and resource
				// "res/app.js".
				if (resource.Item1.EndsWith("/") && resource.Item2.EndsWith("/"))
				{
					string serverFolder   = resource.Item1.Substring(0, resource.Item1.Length - 1);
					string resourceFolder = resource.Item2.Substring(0, resource.Item2.Length - 1);
					
					foreach (string fileName in GetFiles(assembly, resourceFolder))
					{
						if (fileName.EndsWith(".gz"))
						{
							// The ".gz" is removed only for the content-type guess, so "app.js.gz"
							// is sent with the JavaScript type while the key keeps ".gz".
							resourceFiles.Add(serverFolder + fileName, new ResourceFile(resourceFolder + fileName, HttpServer.Utils.GetContentType(resourceFolder + fileName.Substring(0, fileName.Length - 3))));
						}
						else
						{
							resourceFiles.Add(serverFolder + fileName, new ResourceFile(resourceFolder + fileName, HttpServer.Utils.GetContentType(resourceFolder + fileName)));
						}
					}
				}
				else if (resource.Item1.EndsWith("/") || resource.Item2.EndsWith("/"))
				{
					throw new NotImplementedException();
				}
				else
				{
					resourceFiles.Add(resource.Item1, new ResourceFile(resource.Item2, HttpServer.Utils.GetContentType(resource.Item1)));
				}
			}
		}

		/// <summary>
		/// Returns, for each resource name starting with the prefix, the text after the prefix. The
		/// match is a plain case-sensitive string prefix, so "res" also matches "resources/a.css".
		/// </summary>
		private IEnumerable<string> GetFiles(Assembly sourceAssembly, string prefix)
		{
			if (prefix.EndsWith("/"))
			{
				prefix = prefix.Substring(0, prefix.Length - 1);
			}

			string[] names = ResourceNameProvider.GetAllResourceNames(sourceAssembly);

			foreach (string name in names)
			{
				if (name.StartsWith(prefix))
				{
					yield return name.Substring(prefix.Length);
				}
			}
		}

		public virtual void Register(IHttpModuleHandler moduleHandler)
		{
			if (!isProcessRequestAddedToModuleHandler)
			{
				foreach (string name in resourceFiles.Keys)
				{
					// One route per key, including ".gz" keys, so a client can also request a
					// compressed file by its own name.
					moduleHandler.Add(name, (context, ct) => BosMonHttpRequestEventHandlerAsync(context, ct));
				}

				isProcessRequestAddedToModuleHandler = true;
			}
		}

		public virtual void Unregister(IHttpModuleHandler moduleHandler)
		{
			if (isProcessRequestAddedToModuleHandler)
			{
				foreach (string name in resourceFiles.Keys)
				{
					moduleHandler.Remove(name);
				}

				isProcessRequestAddedToModuleHandler = false;
			}
		}

		/// <summary>
		/// Overridable hook; resourceUrl is the table key that was matched and is unused here. A
		/// null result makes the caller fall through to 404.
		/// </summary>
		protected virtual async Task<byte[]> GetResourceAsByteArrayAsync(Assembly assembly, string resourceName, string resourceUrl, CancellationToken ct)
		{
			return await BosMon.IO.Assembly.GetResourceAsByteArrayAsync(assembly, resourceName, ct).ConfigureAwait(false);
		}

		/// <summary>
		/// Returning non-null bytes replaces a ".gz" entry and is sent without Content-Encoding;
		/// the default never overrides.
		/// </summary>
		protected virtual Task<byte[]> GetUncompressedOverrideAsync(string requestPath, CancellationToken ct)
		{
			return Task.FromResult<byte[]>(null);
		}

		private static async Task<HttpStatusCode> SendAsync(IBosMonHttpListenerContext context, byte[] bytes, string contentType, CancellationToken ct)
		{
			// Generate an ETag from the first 16 bytes of the content's SHA256 hash
			string etag;
			using (SHA256 sha = SHA256.Create())
			{
				// SHA-256 gives 32 bytes; base64 of the first 16 is 24 characters, then quoted, so
				// identical content always yields the same tag.
				etag = "\"" + Convert.ToBase64String(sha.ComputeHash(bytes), 0, 16) + "\"";
			}

			// Build response headers
			NameValueCollection responseHeader = new NameValueCollection
			{
				{ HttpHeaderNames.ETag, etag },
				{ HttpHeaderNames.CacheControl, "public, max-age=3600" },
				{ HttpHeaderNames.Vary, HttpHeaderNames.AcceptEncoding }
			};

			// Check If-None-Match header
			string ifNoneMatch = context.RequestHeader(HttpHeaderNames.IfNoneMatch);

			if (IfNoneMatchContains(ifNoneMatch, etag))
			{
				// The 304 still carries the ETag and caching headers so the client can keep
				// revalidating.
				await context.RespondAsync((int)HttpStatusCode.NotModified, HttpStatusCode.NotModified.ToString(), new byte[0], contentType, null, responseHeader, ct).ConfigureAwait(false);

				return HttpStatusCode.NotModified;
			}

			await context.RespondAsync((int)HttpStatusCode.OK, HttpStatusCode.OK.ToString(), bytes, contentType, null, responseHeader, ct).ConfigureAwait(false);

			return HttpStatusCode.OK;
		}

		private static bool IfNoneMatchContains(string ifNoneMatchHeader, string etag)
		{
			if (string.IsNullOrEmpty(ifNoneMatchHeader))
			{
				return false;
			}

			// The header may list several tags separated by commas, each trimmed before comparing.
			foreach (string tag in ifNoneMatchHeader.Split(new char[] { ',' }))
			{
				string candidate = tag.Trim();

				// Strip weak validator prefix (W/) for comparison
				if (candidate.StartsWith("W/"))
				{
					candidate = candidate.Substring(2);
				}

				if (candidate == "/" || candidate == etag)
				{
					return true;
				}
			}

			return false;
		}

		public virtual async Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
		{
			// A plain substring test on Accept-Encoding, so any header containing the gzip token
			// takes the compressed path.
			if ((context.RequestHeader(HttpHeaderNames.AcceptEncoding) ?? "").Contains(HttpConstants.Gzip))
			{
				// Step 1-1. Use a 'compressed' file if exists.
				if (resourceFiles.TryGetValue(context.RequestPath + ".gz", out ResourceFile compressedResourceName))
				{
					// Check for uncompressed resource override first
					byte[] bytes = await GetUncompressedOverrideAsync(context.RequestPath, ct).ConfigureAwait(false);

					if (bytes != null)
					{
						// Found an uncompressed replacement, serve it without gzip encoding
						HttpStatusCode code = await SendAsync(context, bytes, compressedResourceName.ContentType, ct).ConfigureAwait(false);

						return code;
					}
					else
					{
						// No uncompressed override, serve the .gz version normally
						bytes = await GetResourceAsByteArrayAsync(assembly, compressedResourceName.ResourceName, context.RequestPath + ".gz", ct).ConfigureAwait(false);

						if (bytes != null)
						{
							// Set before SendAsync, so it is also present on a 304 answer.
							context.Response.AddHeader(HttpHeaderNames.ContentEncoding, HttpConstants.Gzip);

							HttpStatusCode code = await SendAsync(context, bytes, compressedResourceName.ContentType, ct).ConfigureAwait(false);

							return code;
						}
					}
				}

				// Step 1-2. Use a 'uncompressed' file if exists.
				else if (resourceFiles.TryGetValue(context.RequestPath, out ResourceFile uncompressedResourceName))
				{
					byte[] bytes = await GetResourceAsByteArrayAsync(assembly, uncompressedResourceName.ResourceName, context.RequestPath, ct).ConfigureAwait(false);

					if (bytes != null)
					{
						HttpStatusCode code = await SendAsync(context, bytes, uncompressedResourceName.ContentType, ct).ConfigureAwait(false);

						return code;
					}
				}
			}
			else
			{
				// Step 2: Use a 'uncompressed' file if exists.
				if (resourceFiles.TryGetValue(context.RequestPath, out ResourceFile uncompressedResourceName))
				{
					byte[] bytes = await GetResourceAsByteArrayAsync(assembly, uncompressedResourceName.ResourceName, context.RequestPath, ct).ConfigureAwait(false);

					if (bytes != null)
					{
						HttpStatusCode code = await SendAsync(context, bytes, uncompressedResourceName.ContentType, ct).ConfigureAwait(false);

						return code;
					}
				}
			}

			// Step 3: Could not process the request.
			return HttpStatusCode.NotFound;
		}
	}
}
