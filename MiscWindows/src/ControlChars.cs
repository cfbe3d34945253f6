/// <summary>
/// Names each character from U+0000 through U+007F, the full 7-bit ASCII range, as a static
/// readonly char field. Code can then compare against, for example, ControlChars.CarriageReturn
/// instead of a literal. The class is abstract and has nothing to override, so it only holds these
/// shared values and can't be instantiated. The fields are static readonly rather than const, so
/// they work in == comparisons, as TextCellEditor uses them on key presses, but they can't serve as
/// switch case labels.
/// </summary>
internal abstract class ControlChars {
	public static readonly char Nul = '\0';
	public static readonly char Soh = '\u0001';
	public static readonly char Stx = '\u0002';
	public static readonly char Etx = '\u0003';
	public static readonly char Eot = '\u0004';
	public static readonly char Enq = '\u0005';
	public static readonly char Ack = '\u0006';
	public static readonly char Bel = '\u0007';
	public static readonly char Backspace = '\u0008';
	public static readonly char Tab = '\t';
	public static readonly char LineFeed = '\n';
	public static readonly char VerticalTab = '\u000B';
	public static readonly char FormFeed = '\u000C';
	public static readonly char CarriageReturn = '\r';
	public static readonly char So = '\u000E';
	public static readonly char Si = '\u000F';
	public static readonly char Dle = '\u0010';
	public static readonly char Dc1 = '\u0011';
	public static readonly char Dc2 = '\u0012';
	public static readonly char Dc3 = '\u0013';
	public static readonly char Dc4 = '\u0014';
	public static readonly char Nak = '\u0015';
	public static readonly char Syn = '\u0016';
	public static readonly char Etb = '\u0017';
	public static readonly char Can = '\u0018';
	public static readonly char Em = '\u0019';
	public static readonly char Sub = '\u001A';
	public static readonly char Escape = '\u001B';
	public static readonly char Fs = '\u001C';
	public static readonly char Gs = '\u001D';
	public static readonly char Rs = '\u001E';
	public static readonly char Us = '\u001F';
	/// <summary>
	/// From Space onward the fields follow printable ASCII in code-point order, U+0020 to U+007E,
	/// so field order matches numeric order.
	/// </summary>
	public static readonly char Space = ' ';
	public static readonly char ExclamationMark = '!';
	public static readonly char DoubleQuote = '"';
	public static readonly char Hash = '#';
	public static readonly char Dollar = '$';
	public static readonly char Percent = '%';
	public static readonly char Ampersand = '&';
	public static readonly char Apostrophe = '\'';
	public static readonly char OpenParen = '(';
	public static readonly char CloseParen = ')';
	public static readonly char Asterisk = '*';
	public static readonly char Plus = '+';
	public static readonly char Comma = ',';
	public static readonly char Minus = '-';
	public static readonly char Period = '.';
	public static readonly char Slash = '/';
	/// <summary>
	/// Digit0 to Digit9 are consecutive, so c - Digit0 gives a digit's value; for '7' that is 55 -
	/// 48 = 7.
	/// </summary>
	public static readonly char Digit0 = '0';
	public static readonly char Digit1 = '1';
	public static readonly char Digit2 = '2';
	public static readonly char Digit3 = '3';
	public static readonly char Digit4 = '4';
	public static readonly char Digit5 = '5';
	public static readonly char Digit6 = '6';
	public static readonly char Digit7 = '7';
	public static readonly char Digit8 = '8';
	public static readonly char Digit9 = '9';
	public static readonly char Colon = ':';
	public static readonly char Semicolon = ';';
	public static readonly char LessThan = '<';
	/// <summary>
	/// The new modifier hides the inherited static object.Equals(object, object). Through this
	/// class, Equals names this '=' field, so ControlChars.Equals(a, b) is a call on a char and
	/// won't compile.
	/// </summary>
	public static new readonly char Equals = '=';
	public static readonly char GreaterThan = '>';
	public static readonly char Question = '?';
	public static readonly char At = '@';
	/// <summary>
	/// UpperA to UpperZ and LowerA to LowerZ are each contiguous and 32 apart, so 'a' (97) minus 32
	/// gives 'A' (65).
	/// </summary>
	public static readonly char UpperA = 'A';
	public static readonly char UpperB = 'B';
	public static readonly char UpperC = 'C';
	public static readonly char UpperD = 'D';
	public static readonly char UpperE = 'E';
	public static readonly char UpperF = 'F';
	public static readonly char UpperG = 'G';
	public static readonly char UpperH = 'H';
	public static readonly char UpperI = 'I';
	public static readonly char UpperJ = 'J';
	public static readonly char UpperK = 'K';
	public static readonly char UpperL = 'L';
	public static readonly char UpperM = 'M';
	public static readonly char UpperN = 'N';
	public static readonly char UpperO = 'O';
	public static readonly char UpperP = 'P';
	public static readonly char UpperQ = 'Q';
	public static readonly char UpperR = 'R';
	public static readonly char UpperS = 'S';
	public static readonly char UpperT = 'T';
	public static readonly char UpperU = 'U';
	public static readonly char UpperV = 'V';
	public static readonly char UpperW = 'W';
	public static readonly char UpperX = 'X';
	public static readonly char UpperY = 'Y';
	public static readonly char UpperZ = 'Z';
	public static readonly char OpenBracket = '[';
	public static readonly char Backslash = '\\';
	public static readonly char CloseBracket = ']';
	public static readonly char Caret = '^';
	public static readonly char Underscore = '_';
	public static readonly char Backtick = '`';
	public static readonly char LowerA = 'a';
	public static readonly char LowerB = 'b';
	public static readonly char LowerC = 'c';
	public static readonly char LowerD = 'd';
	public static readonly char LowerE = 'e';
	public static readonly char LowerF = 'f';
	public static readonly char LowerG = 'g';
	public static readonly char LowerH = 'h';
	public static readonly char LowerI = 'i';
	public static readonly char LowerJ = 'j';
	public static readonly char LowerK = 'k';
	public static readonly char LowerL = 'l';
	public static readonly char LowerM = 'm';
	public static readonly char LowerN = 'n';
	public static readonly char LowerO = 'o';
	public static readonly char LowerP = 'p';
	public static readonly char LowerQ = 'q';
	public static readonly char LowerR = 'r';
	public static readonly char LowerS = 's';
	public static readonly char LowerT = 't';
	public static readonly char LowerU = 'u';
	public static readonly char LowerV = 'v';
	public static readonly char LowerW = 'w';
	public static readonly char LowerX = 'x';
	public static readonly char LowerY = 'y';
	public static readonly char LowerZ = 'z';
	public static readonly char OpenBrace = '{';
	public static readonly char Pipe = '|';
	public static readonly char CloseBrace = '}';
	public static readonly char Tilde = '~';
	/// <summary>
	/// Delete closes the table at U+007F, the last 7-bit code.
	/// </summary>
	public static readonly char Delete = '\u007F';
}
