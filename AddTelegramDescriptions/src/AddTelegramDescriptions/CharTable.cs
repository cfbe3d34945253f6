/*
 * Maps 7-bit character codes to display strings through a 128-slot table filled once in the
 * constructor. Codes 32–90 and 97–122 map to the character with the same number. Slots 0–30, 91–96
 * and 123–127 take resource strings. Decode looks a code up and returns a resource fallback string
 * for any code of 128 or more.
 */
using BosMon.Utils;
namespace AddTelegramDescriptions {
	sealed class CharTable {
		public string Decode(byte code) {
			// Codes 128–255 lie outside the table and yield the fallback. Otherwise a new string
			// is built from the entry's char array, so callers cannot alter the table through the
			// result. Example: Decode(65) returns "A" from the identity range.
			if (code >= entries.Length) return ResourceStrings.GetString(401548916); else return new string(entries[code].Chars);
		}

		/// <summary>
		/// Pairs a code with its replacement characters; the string constructor turns the text into
		/// its own char array.
		/// </summary>
		struct CharEntry {
			public byte Code;
			public char[] Chars;
			public CharEntry(byte code, char[] chars) {
				Code = code;
				Chars = chars;
			}

			public CharEntry(byte code, string text) {
				Code = code;
				Chars = text.ToCharArray();
			}
		}

		/// <summary>
		/// Indexed by code, so each slot's index equals the Code stored in it.
		/// </summary>
		CharEntry[] entries = new CharEntry[128];
		public CharTable() {
			// In each assignment below the index is evaluated before a++ runs, so the entry built
			// with code n lands in slot n and a ends one past it.
			byte a = 0;
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548347));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548335));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548499));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548487));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548491));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548543));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548515));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548439));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548443));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548428));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548465));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548474));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548463));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548624));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548613));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548622));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548659));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548647));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548651));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548572));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548544));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548596));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548600));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548588));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548752));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548740));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548745));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548797));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548769));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548778));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548703));
			// Identity mapping for codes 32–90; the loop leaves a at 91 for the block that
			// follows.
			for (a = 32; a < 91; a++) {
				entries[a] = new CharEntry(a, new char[] { (char)a });
			}

			// Slots 91–96, filled in order until a reaches 97.
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548672));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548680));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548720));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401554741));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401569298));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548728));
			// Identity mapping for codes 97–122; the loop leaves a at 123.
			for (a = 97; a < 123; a++) {
				entries[a] = new CharEntry(a, new char[] { (char)a });
			}

			// The last five slots, 123–127; the byte counter ends at 128, which still fits without
			// wrapping.
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548704));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548712));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548880));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548888));
			entries[a] = new CharEntry(a++, ResourceStrings.GetString(401548864));
		}
	}
}
