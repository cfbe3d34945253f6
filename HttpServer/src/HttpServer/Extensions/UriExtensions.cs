namespace HttpServer.Extensions
{
    using System;
    using System.IO;

    /// <summary>
    /// A collection of useful URI extension methods.
    /// </summary>
    public static class UriExtensions
    {
        /// <summary>
        /// Determines whether [is file name] [the specified URI].
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns><b>true</b> if the is file name; otherwise, <b>false</b>.</returns>
        public static bool IsFileName(this Uri uri) => Path.GetFileName(uri.LocalPath) != string.Empty;

        /// <summary>
        /// Gets the file name extension.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>The file name extension.</returns>
        public static string GetFileNameExtension(this Uri uri) => Path.GetExtension(uri.LocalPath);

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>The file name.</returns>
        public static string GetFileName(this Uri uri) => Path.GetFileName(uri.LocalPath);

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>The path.</returns>
        public static string GetPath(this Uri uri) => Path.GetDirectoryName(uri.LocalPath);
    }
}
