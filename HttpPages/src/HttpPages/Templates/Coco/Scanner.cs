using System;
using System.IO;
using System.Text;

namespace HttpPages.Templates.Coco
{
    /// <summary>
    /// A fault the scanner cannot recover from (reading outside the input).
    /// </summary>
    public class FatalError : Exception
    {
        public FatalError(string message) : base(message) { }
    }

    /// <summary>
    /// Cuts the text of one template tag into tokens; the token kinds are numbered as in <see cref="Errors"/>.
    /// </summary>
    public class Scanner
    {
        public const int OPENTAG = 0, CLOSETAG = 1, EQUAL = 2, IDENT = 3, STRING = 4, INTEGERNUMBER = 5, DOT = 7,
            LEFTPARA = 10, RIGHTPARA = 11, COMMA = 12, FOREACH = 14, AS = 15, FROM = 16, IFSTART = 20, IFEND = 21,
            FOREACHELSEEND = 25, MODIFIER = 26, EQUALTEST = 29, NOT = 34, NOTEQUAL = 35, TRUE = 38, FALSE = 39, NULL = 40,
            DIV = 44, EOF = 48, NOSYM = 49;

        public Buffer buffer;
        private int ch;
        private int pos = -1;

        public Scanner(Stream s)
        {
            buffer = new Buffer(s, true);
            NextCh();
        }

        private void NextCh()
        {
            pos = buffer.Pos;
            ch = buffer.Read();
        }

        private static bool IsLetter(int c) => c < Buffer.EOF && (char.IsLetter((char)c) || c == '_');

        private static bool IsDigit(int c) => c >= '0' && c <= '9';

        public Token Scan()
        {
            while (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n')
                NextCh();
            var t = new Token { pos = pos, line = 1, col = pos };
            var val = new StringBuilder();
            if (ch == Buffer.EOF)
            {
                t.kind = EOF;
            }
            else if (IsLetter(ch) || ch == '$' || (ch == '/' && IsLetter(buffer.Peek())))
            {
                do { val.Append((char)ch); NextCh(); } while (IsLetter(ch) || IsDigit(ch));
                switch (val.ToString())
                {
                    case "foreach": t.kind = FOREACH; break;
                    case "/foreach": t.kind = FOREACHELSEEND; break;
                    case "if": t.kind = IFSTART; break;
                    case "/if": t.kind = IFEND; break;
                    case "as": t.kind = AS; break;
                    case "from": t.kind = FROM; break;
                    case "true": t.kind = TRUE; break;
                    case "false": t.kind = FALSE; break;
                    case "null": t.kind = NULL; break;
                    default: t.kind = val[0] == '/' ? NOSYM : IDENT; break;
                }
            }
            else if (IsDigit(ch))
            {
                do { val.Append((char)ch); NextCh(); } while (IsDigit(ch));
                t.kind = INTEGERNUMBER;
            }
            else if (ch == '"' || ch == '\'')
            {
                int quote = ch;
                NextCh();
                while (ch != quote && ch != Buffer.EOF) { val.Append((char)ch); NextCh(); }
                NextCh();
                t.kind = STRING;
            }
            else
            {
                int c = ch;
                val.Append((char)c);
                NextCh();
                switch (c)
                {
                    case '{': t.kind = OPENTAG; break;
                    case '}': t.kind = CLOSETAG; break;
                    case '.': t.kind = DOT; break;
                    case '(': t.kind = LEFTPARA; break;
                    case ')': t.kind = RIGHTPARA; break;
                    case ',': t.kind = COMMA; break;
                    case '|': t.kind = MODIFIER; break;
                    case '/': t.kind = DIV; break;
                    case '=':
                        if (ch == '=') { val.Append('='); NextCh(); t.kind = EQUALTEST; } else t.kind = EQUAL;
                        break;
                    case '!':
                        if (ch == '=') { val.Append('='); NextCh(); t.kind = NOTEQUAL; } else t.kind = NOT;
                        break;
                    default: t.kind = NOSYM; break;
                }
            }
            t.val = val.ToString();
            return t;
        }
    }
}
