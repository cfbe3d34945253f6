/*
 * Parses an XML string by skipping the prolog and handing the rest to FastXMLNode, which builds
 * the root element. Index errors thrown while parsing are rethrown as XMLParsingException with an
 * end-of-input message.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BosMon.Xml {
    public class XMLParsingException : Exception {

        public XMLParsingException(string message)
            : base(message)
        { }

        public XMLParsingException(string message, Exception inner)
            : base(message, inner)
        { }


    }

    public class FastXMLDocument : FastXMLBase {

        FastXMLNode rootNode;

        List<FastXMLAttribute> declarations = new List<FastXMLAttribute>();


        public FastXMLDocument(string xmlString)
        {
            try
            {
                Parse(xmlString);
            }
            catch (IndexOutOfRangeException ex)
            {
                throw new XMLParsingException("Unexpected end of input", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new XMLParsingException("Unexpected end of input", ex);
            }

        }


        /// <summary>
        /// Loops over leading markup: "&lt;?" items have their attributes read into declarations,
        /// and "&lt;!" items are skipped up to the first '&gt;'. The first other '&lt;' ends the
        /// loop, leaving index just past it for FastXMLNode. Any other first non-space character
        /// throws "Unexpected token".
        /// </summary>
        void Parse(string xmlString)
        {

            int index = 0;

            while (true)
            {
                SkipSpaces(xmlString, ref index);

                if (xmlString[index] != '<')
                {
                    throw new XMLParsingException("Unexpected token");
                }

                index++;

                if (xmlString[index] == '?')
                {
                    index++;
                    // The two increments below step over the closing pair, so this call must
                    // return with index on the '?'.
                    ParseAttributes(xmlString, ref index, declarations, '?', '>');
                    index++; // skip '?'
                    index++; // skip '>'

                    continue;

                }


                if (xmlString[index] == '!')
                {
                    while (xmlString[index] != '>')
                    {
                        index++;
                    }

                    index++;

                    continue;
                }


                break;

            }

            rootNode = new FastXMLNode(xmlString, ref index);

        }

        public FastXMLNode RootNode
        {
            get { return rootNode; }
        }

        public IEnumerable<FastXMLAttribute> Declarations
        {
            get { return declarations; }
        }

    }
}
