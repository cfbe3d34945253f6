/// <summary>
/// Checks, normalizes, compares and splits paths that must start with '/'. ValidatePath returns its
/// error instead of throwing it, so IsValidPath can test a path and NormalizePath can throw the
/// same exception. IsWithinPath and GetRelativePath pass both inputs through
/// PathSanitizer.ResolvePath before comparing them, with true as the last argument for the base
/// path only.
/// </summary>
internal static class PathHelper
{
  private static readonly System.Text.RegularExpressions.Regex SlashRegex = new System.Text.RegularExpressions.Regex(StringResolver.Resolve(-712200183), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

  public static bool IsValidPath(string path)
  {
    return ValidatePath(StringResolver.Resolve(-712199693), path) == null;
  }

  public static string NormalizePath(string path, bool trailingSlash)
  {
    System.Exception error = ValidatePath(StringResolver.Resolve(-712199693), path);
    if (error != null)
    {
      throw error;
    }
    return ApplyTrailingSlash(path, trailingSlash);
  }

  public static string ApplyTrailingSlash(string path, bool trailingSlash)
  {
    path = SlashRegex.Replace(path, StringResolver.Resolve(-712206186));
    int length = path.Length;
    // A one-character result is returned unchanged whatever trailingSlash asks, so a lone root
    // keeps its slash.
    if (length == 1) return path;
    int lastIndex = length - 1;
    bool endsWithSlash = path[lastIndex] == '/';
    if (!trailingSlash)
    {
      if (!endsWithSlash) return path;
      // Drops one final slash, e.g. "/a/" with trailingSlash false becomes "/a".
      return path.Substring(0, lastIndex);
    }
    if (!endsWithSlash) return path + StringResolver.Resolve(-712206186);
    return path;
  }

  public static bool IsWithinPath(string path, string basePath)
  {
    return IsPathPrefix(PathSanitizer.ResolvePath(StringResolver.Resolve(-712199693), path, false), PathSanitizer.ResolvePath(StringResolver.Resolve(-712199711), basePath, true));
  }

  public static bool IsPathPrefix(string path, string prefix)
  {
    if (path.StartsWith(prefix, System.StringComparison.Ordinal)) return true;
    // The only other match is a path equal to the prefix minus its last character, e.g. path "/a"
    // with prefix "/a/" (lengths 2 and 3), so a base counts as within itself.
    if (path.Length != prefix.Length - 1) return false;
    return prefix.StartsWith(path, System.StringComparison.Ordinal);
  }

  public static string GetRelativePath(string path, string basePath)
  {
    return StripPrefix(PathSanitizer.ResolvePath(StringResolver.Resolve(-712199693), path, false), PathSanitizer.ResolvePath(StringResolver.Resolve(-712199711), basePath, true));
  }

  public static string StripPrefix(string path, string prefix)
  {
    if (!IsPathPrefix(path, prefix)) return null;
    // Reached only in that one-shorter case, so the base itself yields an empty relative path.
    if (path.Length < prefix.Length) return string.Empty;
    return path.Substring(prefix.Length);
  }

  public static System.Collections.Generic.IEnumerable<string> SplitSegments(string path)
  {
    return EnumerateSegments(PathSanitizer.ResolvePath(StringResolver.Resolve(-712199693), path, false));
  }

  public static System.Collections.Generic.IEnumerable<string> EnumerateSegments(string path)
  {
    int length = path.Length;
    // Starts at 1 to skip the leading slash: "/a/b" yields "a" then "b", "/a/" yields only "a",
    // "/" yields nothing, and "/a//b" yields "a", "" and "b".
    int start = 1;
    while (start < length)
    {
      int slashIndex = path.IndexOf('/', start);
      if (slashIndex < 0)
      {
        yield return path.Substring(start);
        yield break;
      }
      yield return path.Substring(start, slashIndex - start);
      start = slashIndex + 1;
    }
  }

  /// <summary>
  /// Returns null when the path is valid, otherwise the exception for the first failed check: null,
  /// then empty, then no leading '/'.
  /// </summary>
  internal static System.Exception ValidatePath(string paramName, string path)
  {
    if (path == null) return new System.ArgumentNullException(paramName);
    if (path.Length == 0) return new System.ArgumentException(StringResolver.Resolve(-712199725), paramName);
    if (path[0] != '/') return new System.ArgumentException(StringResolver.Resolve(-712199734), paramName);
    return null;
  }
}
