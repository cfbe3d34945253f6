/*
 * Decodes an XML request body into an HttpForm. The raw text is kept under "xml", and each element
 * becomes a nested input item whose name is lower-cased, as are the names of its attributes.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using BosMon.Xml;

namespace HttpServer.Server.FormDecoders
{
    public class FastXmlDecoder : IFormDecoder
    {
        public HttpForm Decode(Stream stream, string contentType, Encoding encoding)
        {
            // An empty or missing body, or a content type other than application/xml, yields null
            // rather than an empty form.
            if (stream == null || stream.Length == 0)
                return null;

            if (!CanParse(contentType))
                return null;

            if (encoding == null)
                encoding = Encoding.UTF8;
            HttpForm form = new HttpForm();
            using (TextReader reader = new StreamReader(stream, encoding))
            {
                form.Add("xml", reader.ReadToEnd());
                FastXMLNode rootnode;
                try
                {
                    rootnode = new FastXMLDocument(form["xml"].Value).RootNode;
                    TraverseNode(form, rootnode);
                }
                catch (XMLParsingException xmlex)
                {
                    // Parse errors surface as InvalidDataException, with the parser's exception as
                    // the inner exception.
                    throw new System.IO.InvalidDataException("Problem when parsing XML document", xmlex);
                }
            }
            return form;
        }
        public void TraverseNode(IHttpInput item, FastXMLNode node)
        {
            // A "#text" node adds no child: its trimmed value is appended to the enclosing item,
            // and it is dropped when that item is not an HttpInputItem.
            if (node.Name == "#text")
            {
                HttpInputItem httpitem = item as HttpInputItem;
                if (httpitem != null) httpitem.Add(node.Value.Trim());
                return;
            }

            IHttpInput newtarget;
            string newname = node.Name.ToLower();
            item.Add(newname, node.Value);
            newtarget = item[newname];
            ((HttpInputItem)newtarget).Raw = node;
            if (node.Attributes != null)
            {
                foreach (FastXMLAttribute attribute in node.Attributes)
                {
                    // Attributes become children of the element's item, so <User ID="5"> gives
                    // "user" with a child "id" holding "5".
                    newtarget.Add(attribute.Name.ToLower(), attribute.Value);
                }
            }
            foreach (FastXMLNode subnode in node.SubNodes)
            {
                TraverseNode(newtarget, subnode);
            }
        }
        public bool CanParse(string contentType)
        {
            // Prefix match ignoring case, so "Application/XML; charset=utf-8" is accepted and
            // "text/xml" is not.
            if (!String.IsNullOrEmpty(contentType))
                return contentType.StartsWith("application/xml", true, CultureInfo.InvariantCulture);
            else return false;
        }
    }
}
