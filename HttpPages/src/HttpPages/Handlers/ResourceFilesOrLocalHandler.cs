/*
 * Serves resource files by first trying a copy on disk under a configurable local folder and
 * falling back to the resource embedded in the assembly when no local copy is returned. Both
 * overrides go through one helper. The helper resolves the request path against the folder and
 * refuses any path that lands outside it. A missing file gives null quietly, cancellation is
 * rethrown, and other errors are logged before null is returned.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BosMon.IO;
using BosMon.Log;

namespace HttpPages.Handlers
{
	public class ResourceFilesOrLocalHandler : ResourceFilesHandler
	{
		/// <summary>
		/// Static, so one folder is shared by every instance; while it is null, local lookup is
		/// skipped and only embedded resources are served.
		/// </summary>
		public static string LocalFolder { get; set; }

		public ResourceFilesOrLocalHandler(System.Reflection.Assembly assembly, params Tuple<string, string>[] resources)
			: base(assembly, resources)
		{
		}

		protected override async Task<byte[]> GetResourceAsByteArrayAsync(System.Reflection.Assembly assembly, string resourceName, string requestPath,
			CancellationToken ct)
		{
			var local = await GetWithLocalFolderAsync(requestPath, ct).ConfigureAwait(false);
			if (local != null)
			{
				return local;
			}
			return await base.GetResourceAsByteArrayAsync(assembly, resourceName, requestPath, ct);
		}

		/// <summary>
		/// Unlike the byte fetch above, this override has no embedded fallback and yields null when
		/// no local file is read.
		/// </summary>
		protected override Task<byte[]> GetUncompressedOverrideAsync(string requestPath, CancellationToken ct) => GetWithLocalFolderAsync(requestPath, ct);

		private static async Task<byte[]> GetWithLocalFolderAsync(string path, CancellationToken ct)
		{
			if (LocalFolder != null)
			{
				string fileName = LocalFolder + "\\" + path;
				try
				{
					// The trailing separator keeps a sibling such as C:\web2\x from passing the
					// prefix test for folder C:\web; a path of ..\secret.txt resolves to
					// C:\secret.txt and is rejected.
					string baseFolder = System.IO.Path.GetFullPath(LocalFolder + "\\");
					string fullFileName = System.IO.Path.GetFullPath(fileName);
					if (!fullFileName.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
					{
						return null;
					}
					return await File.ReadAllBytesAsync(fullFileName, ct).ConfigureAwait(false);
				}
				catch (System.IO.FileNotFoundException)
				{
				}
				catch (System.IO.DirectoryNotFoundException)
				{
				}
				catch (OperationCanceledException)
				{
					// Rethrown so cancellation reaches the caller instead of being logged as an
					// error by the general catch below.
					throw;
				}
				catch (Exception ex)
				{
					BosMonLog.WriteException(LogSeverity.Error, "HttpPages", "Local file exception", ex);
				}
			}
			return null;
		}
	}
}
