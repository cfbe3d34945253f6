using System.Collections.Generic;
using System.Net;

namespace BosMon.Xml {
    /// <summary>
    /// Shared scanning helpers of the fast XML parser.
    /// </summary>
    public abstract class FastXMLBase {

        protected static void SkipSpaces(string xmlString, ref int index)
        {
            while (char.IsWhiteSpace(xmlString[index]))
            {
                index++;
            }
        }

        /// <summary>
        /// Reads a name up to whitespace, '=', '/', '>' or '?'.
        /// </summary>
        protected static string ParseName(string xmlString, ref int index)
        {
            int start = index;
            while (!char.IsWhiteSpace(xmlString[index]) && "=/>?".IndexOf(xmlString[index]) < 0)
            {
                index++;
            }
            if (index == start)
            {
                throw new XMLParsingException("Name expected");
            }
            return xmlString.Substring(start, index - start);
        }

        /// <summary>
        /// Reads name="value" pairs until one of the two end characters; the index is left on it.
        /// A name without value (e.g. "xml" in a declaration) gets an empty value.
        /// </summary>
        protected static void ParseAttributes(string xmlString, ref int index, List<FastXMLAttribute> attributes, char end1, char end2)
        {
            while (true)
            {
                SkipSpaces(xmlString, ref index);
                if (xmlString[index] == end1 || xmlString[index] == end2)
                {
                    return;
                }
                string name = ParseName(xmlString, ref index);
                SkipSpaces(xmlString, ref index);
                string value = string.Empty;
                if (xmlString[index] == '=')
                {
                    index++;
                    SkipSpaces(xmlString, ref index);
                    char quote = xmlString[index];
                    if (quote != '"' && quote != '\'')
                    {
                        throw new XMLParsingException("Quote expected");
                    }
                    int end = xmlString.IndexOf(quote, index + 1);
                    if (end < 0)
                    {
                        throw new XMLParsingException("Unexpected end of input");
                    }
                    value = Decode(xmlString.Substring(index + 1, end - index - 1));
                    index = end + 1;
                }
                attributes.Add(new FastXMLAttribute(name, value));
            }
        }

        /// <summary>
        /// Replaces entity and character references by their characters.
        /// </summary>
        protected static string Decode(string s)
        {
            return s.IndexOf('&') < 0 ? s : WebUtility.HtmlDecode(s);
        }

    }
}
