using System.Collections.Generic;
using System.Text;

namespace BosMon.Xml {
    /// <summary>
    /// One element: its name, attributes, child elements and text. A leaf's text is its Value; in an
    /// element with children, each non-blank piece of text becomes a child named "#text".
    /// </summary>
    public class FastXMLNode : FastXMLBase {

        string name;
        string value = string.Empty;
        List<FastXMLAttribute> attributes = new List<FastXMLAttribute>();
        List<FastXMLNode> subNodes = new List<FastXMLNode>();

        FastXMLNode(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Parses the element whose name starts at index (just after its '&lt;'); the index is left
        /// after the element's end.
        /// </summary>
        public FastXMLNode(string xmlString, ref int index)
        {
            name = ParseName(xmlString, ref index);
            ParseAttributes(xmlString, ref index, attributes, '/', '>');
            if (xmlString[index] == '/')
            {
                index++;
                if (xmlString[index] != '>')
                {
                    throw new XMLParsingException("Unexpected token");
                }
                index++;
                return;
            }
            index++;

            List<string> texts = new List<string>();
            StringBuilder text = new StringBuilder();
            while (true)
            {
                int lt = xmlString.IndexOf('<', index);
                if (lt < 0)
                {
                    throw new XMLParsingException("Unexpected end of input");
                }
                text.Append(Decode(xmlString.Substring(index, lt - index)));
                index = lt + 1;

                if (string.CompareOrdinal(xmlString, index, "![CDATA[", 0, 8) == 0)
                {
                    int end = IndexOfOrThrow(xmlString, "]]>", index);
                    text.Append(xmlString, index + 8, end - index - 8);
                    index = end + 3;
                    continue;
                }
                if (xmlString[index] == '!')
                {
                    index = string.CompareOrdinal(xmlString, index, "!--", 0, 3) == 0
                        ? IndexOfOrThrow(xmlString, "-->", index) + 3
                        : IndexOfOrThrow(xmlString, ">", index) + 1;
                    continue;
                }
                if (xmlString[index] == '?')
                {
                    index = IndexOfOrThrow(xmlString, "?>", index) + 2;
                    continue;
                }

                texts.Add(text.ToString());
                text.Length = 0;

                if (xmlString[index] == '/')
                {
                    index++;
                    string endName = ParseName(xmlString, ref index);
                    if (endName != name)
                    {
                        throw new XMLParsingException("End tag </" + endName + "> does not match <" + name + ">");
                    }
                    SkipSpaces(xmlString, ref index);
                    if (xmlString[index] != '>')
                    {
                        throw new XMLParsingException("Unexpected token");
                    }
                    index++;
                    break;
                }

                subNodes.Add(new FastXMLNode(xmlString, ref index));
            }

            if (subNodes.Count == 0)
            {
                value = string.Concat(texts);
                return;
            }
            // texts[i] stands before subNodes[i]; the last one before the end tag.
            List<FastXMLNode> nodes = new List<FastXMLNode>();
            for (int i = 0; i < texts.Count; i++)
            {
                if (texts[i].Trim().Length > 0)
                {
                    nodes.Add(new FastXMLNode("#text", texts[i]));
                }
                if (i < subNodes.Count)
                {
                    nodes.Add(subNodes[i]);
                }
            }
            subNodes = nodes;
        }

        static int IndexOfOrThrow(string xmlString, string token, int index)
        {
            int i = xmlString.IndexOf(token, index, System.StringComparison.Ordinal);
            if (i < 0)
            {
                throw new XMLParsingException("Unexpected end of input");
            }
            return i;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The element's text; empty for an element with child elements.
        /// </summary>
        public string Value
        {
            get { return value; }
        }

        public IEnumerable<FastXMLAttribute> Attributes
        {
            get { return attributes; }
        }

        public IEnumerable<FastXMLNode> SubNodes
        {
            get { return subNodes; }
        }

        /// <summary>
        /// The first child element of that name, or null.
        /// </summary>
        public FastXMLNode this[string name]
        {
            get { return subNodes.Find(n => n.name == name); }
        }

    }
}
