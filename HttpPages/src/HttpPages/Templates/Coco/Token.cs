namespace HttpPages.Templates.Coco {
	public class Token {
		public int kind; // token kind
		/// <summary>
		/// Offset from the start of the text; col counts from 0 and line from 1.
		/// </summary>
		public int pos; // token position in bytes in the source text (starting at 0)
		public int col; // token column (starting at 0)
		public int line; // token line (starting at 1)
		public string val; // token value
		public Token next; // Tokens are kept in linked list
	}
}
