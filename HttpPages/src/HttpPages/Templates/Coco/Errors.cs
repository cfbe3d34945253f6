/*
 * Reports errors from the template grammar's parser: each report is written as a line to
 * errorStream, and each error, though no warning, increments count. SynErr turns a token number
 * into an "X expected" message, while SemErr and Warning take the text from the caller. Overloads
 * that take a line and column format the message through errMsgFormat; the others write it as is.
 */
using System;
using System.IO;

namespace HttpPages.Templates.Coco
{
    public class Errors
    {
        /// <summary>
        /// Callers can check count after parsing; only SynErr and the two SemErr overloads increase
        /// it.
        /// </summary>
        public int count = 0;                                    // number of errors detected
        /// <summary>
        /// Defaults to the console. Assigning another TextWriter, such as a StringWriter, captures
        /// the messages instead.
        /// </summary>
        public TextWriter errorStream = Console.Out;   // error messages go to this stream
        public string errMsgFormat = "{0} ({1}): {2}"; // 0=line, 1=column, 2=text

        public void SynErr(int line, int col, int n)
        {
            string s;
            switch (n)
            {
                case 0: s = "OPENTAG expected"; break;
	case 1: s = "CLOSETAG expected"; break;
	case 2: s = "EQUAL expected"; break;
	case 3: s = "IDENT expected"; break;
	case 4: s = "STRING expected"; break;
	case 5: s = "INTEGERNUMBER expected"; break;
	case 6: s = "FLOATNUMBER expected"; break;
	case 7: s = "DOT expected"; break;
	case 8: s = "LEFTBRACKET expected"; break;
	case 9: s = "RIGHTBRACKET expected"; break;
	case 10: s = "LEFTPARA expected"; break;
	case 11: s = "RIGHTPARA expected"; break;
	case 12: s = "COMMA expected"; break;
	case 13: s = "ASSIGN expected"; break;
	case 14: s = "FOREACH expected"; break;
	case 15: s = "AS expected"; break;
	case 16: s = "FROM expected"; break;
	case 17: s = "BY expected"; break;
	case 18: s = "TO expected"; break;
	case 19: s = "CAPTURE expected"; break;
	case 20: s = "IFSTART expected"; break;
	case 21: s = "IFEND expected"; break;
	case 22: s = "ELSEIF expected"; break;
	case 23: s = "ELSEIFEND expected"; break;
	case 24: s = "ELSE expected"; break;
	case 25: s = "FOREACHELSEEND expected"; break;
	case 26: s = "MODIFIER expected"; break;
	case 27: s = "LOGICALAND expected"; break;
	case 28: s = "LOGICALOR expected"; break;
	case 29: s = "EQUALTEST expected"; break;
	case 30: s = "LESSGRTHAN expected"; break;
	case 31: s = "LESSGRTHANEQ expected"; break;
	case 32: s = "LESSTHAN expected"; break;
	case 33: s = "LESSTHANEQ expected"; break;
	case 34: s = "NOT expected"; break;
	case 35: s = "NOTEQUAL expected"; break;
	case 36: s = "GTRTHAN expected"; break;
	case 37: s = "GTRTHANEQ expected"; break;
	case 38: s = "TRUE expected"; break;
	case 39: s = "FALSE expected"; break;
	case 40: s = "NULL expected"; break;
	case 41: s = "PLUS expected"; break;
	case 42: s = "MINUS expected"; break;
	case 43: s = "TIMES expected"; break;
	case 44: s = "DIV expected"; break;
	case 45: s = "MODULO expected"; break;
	case 46: s = "ISSET expected"; break;
	case 47: s = "EMPTY expected"; break;

                // Numbers outside 0 to 47 get a generic text, so 48 becomes "error 48".
                default: s = "error " + n; break;
            }
            errorStream.WriteLine(errMsgFormat, line, col, s);
            count++;

        }

        public void SemErr(int line, int col, string s)
        {
            errorStream.WriteLine(errMsgFormat, line, col, s);
            count++;
        }

        public void SemErr(string s)
        {
            // Without a position the message is written unformatted, ignoring errMsgFormat.
            errorStream.WriteLine(s);
            count++;
        }

        public void Warning(int line, int col, string s)
        {
            // Warnings use the same format as errors but leave count unchanged, so a check of
            // count ignores them.
            errorStream.WriteLine(errMsgFormat, line, col, s);
        }
        public void Warning(string s)
        {
            errorStream.WriteLine(s);
        }
    }
}
