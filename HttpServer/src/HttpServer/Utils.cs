/*
 * Maps a file name's extension to a MIME type string through a switch that lowercases the
 * extension first, so matching ignores case.
 */
using BosMon.Exceptions;
using System;

namespace HttpServer
{
	public static class Utils
	{
		public static string GetContentType( string filename )
		{
			// A null name is rejected before any string work.
			if ( filename == null )
				throw new BosMonArgumentNullException();

			int lastDot = filename.LastIndexOf( '.' );

			// Only text after the last dot counts, so "archive.tar.gz" is looked up as "gz". A
			// name without a dot is used whole, so "PNG" maps like "a.png".
			string ext = lastDot >= 0
				? filename.Substring( lastDot + 1 ).ToLower()
				: filename.ToLower();

			switch ( ext )
			{
				case "htm": return "text/html";
				case "html": return "text/html";
				case "css": return "text/css";
				case "csv": return "text/csv";

				case "jpg": return "image/jpeg";
				case "jpeg": return "image/jpeg";
				case "gif": return "image/gif";
				case "png": return "image/png";
				case "svg": return "image/svg+xml";
				case "tif": return "image/tiff";
				case "tiff": return "image/tiff";
				case "ico": return "image/x-icon";

				case "js": return "text/javascript";

				case "xml": return "application/xml";

				// Any extension not listed falls back to application/unknown.
				default:
					return "application/unknown";
			}
		}
	}
}
