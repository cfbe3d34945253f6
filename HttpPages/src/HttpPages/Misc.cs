using System.Text.RegularExpressions;

namespace HttpPages
{
	public class Misc
	{
		/// <summary>
		/// Validates whether the specified text is valid for use in a url text or part.
		/// </summary>
		/// <param name="text">Text to check.</param>
		/// <returns>Returns true if the text is valid; otherwise false.</returns>
		public static bool IsUrlPartValid(string text)
		{
			if (text == null)
				return false;

			// Allows letters, digits, underscore, dot, hyphen and space. The text is trimmed
			// first, so surrounding spaces pass but an empty or all-space text fails.
			Regex r = new Regex("^[a-zA-Z0-9_\\.\\- ]+$");
			return r.IsMatch(text.Trim());
		}

		public static bool TrySplitFilename(string filename, out string filenameWithoutExtension, out string extension)
		{
			// Splits at the last dot: "a.b.txt" gives "a.b" and "txt". A trailing dot gives an
			// empty extension but still returns true. A null filename throws.
			int lastDot = filename.LastIndexOf('.');

			if (lastDot < 0)
			{
				filenameWithoutExtension = filename;
				extension = string.Empty;
				return false;
			}

			filenameWithoutExtension = filename.Substring(0, lastDot);
			extension = filename.Substring(lastDot + 1);
			return true;
		}

	}
}
