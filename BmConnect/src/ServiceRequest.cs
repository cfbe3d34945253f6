/*
 * Base for SOAP control requests and factory for parsed responses. A subclass writes its argument
 * elements with CreateXmlWriter and WriteElement, then CreateSoapRequest wraps them in an
 * envelope. It returns the UTF-8 body through an out parameter and gives back an HTTP POST aimed
 * at the address and port from the request options. CreateFromXml goes the other way: it loads a
 * response document and picks a result object by which known node it finds first.
 */
#region Using Directives

using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using BosMon.Exceptions;
using BosMon.Utils;

#endregion

internal abstract class ServiceRequest
{
    internal static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

    protected RequestOptions Context;

    /// <summary>
    /// Subclasses that send a request override this; the base throws NotSupportedException.
    /// </summary>
    public virtual WebRequest GetWebRequest(out byte[] outData)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Leaves Context null, and CreateSoapRequest dereferences Context, so it needs an instance
    /// built with options.
    /// </summary>
    protected ServiceRequest()
    {
    }

    protected ServiceRequest(RequestOptions context)
    {
        this.Context = context;
    }

    protected WebRequest
    CreateSoapRequest(string cmd, string data, out byte[] outData)
    {
        // The IP and port text are appended directly after Constants.URL_PREFIX, and this
        // concatenated string becomes the request URI.
        string urlTarget = Constants.URL_PREFIX + Context.ExtIp().ToString()  + Context.ExtPort();
        string urlFmt = Constants.URL_TARGET_FMT;
        object[] args = { urlTarget };

        StringUtils.StatWritef(urlFmt, args);

        Uri uri = new Uri(urlTarget);

        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);

        // The body is not written to the request here; callers send outData themselves, and the
        // connection is not kept open after the exchange.
        webRequest.KeepAlive = false;
        webRequest.Method = Constants.HTTP_POST;

        webRequest.ContentType = "text/xml";
        webRequest.Headers.Add("SOAPAction",
                               @"""" + Context.ExtTargetNamespace() + Constants.SOAP_ACTION_SEPARATOR + cmd + @"""");

        string xmlHeaders =
            @"<s:Envelope s:encodingStyle=""http://schemas.xmlsoap.org/soap/encoding/"" xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/""><s:Body><u:" +
            cmd + " xmlns:u=\"" + Context.ExtTargetNamespace() +  "\">";


        string xmlHeadersActuator =
            @"</u:" + cmd + @"></s:Body></s:Envelope>";


        // The command element in the body carries the same namespace as the SOAPAction header and
        // wraps the caller's fragment.
        string xml = xmlHeaders + data  + xmlHeadersActuator;

        outData = Encoding.UTF8.GetBytes(xml);

        return webRequest;
    }

    public static ServiceRequest CreateFromXml(RequestOptions inf, string resContent)
    {
        XmlNode node = null;
        XmlDocument doc = new XmlDocument();

        // With no resolver, external DTDs and entities referenced by the response are not fetched.
        doc.XmlResolver = null;
        doc.LoadXml(resContent);

        XmlNamespaceManager nsMgr = new XmlNamespaceManager(doc.NameTable);

        nsMgr.AddNamespace(ReqRes.SchemaInstance, Constants.NamespaceSchemaInstance);
        nsMgr.AddNamespace(ReqRes.MessageFaultNodeName, inf.ExtTargetNamespace());

        // Nodes are checked in order and the first match wins, so a fault node takes precedence
        // over every success node.
        if ((node = doc.SelectSingleNode(ReqRes.Res.AddPortMappingFaultNode, nsMgr)) != null)
        {
            // The fault code is parsed with invariant culture; a missing or non-numeric code
            // element throws instead of returning a result.
            int resCode =
                Convert.ToInt32(node[ReqRes.Res.ErrorCodeNode].InnerText,
                                CultureInfo.InvariantCulture);
            return
                new BmRequestAddPortMappingFailure(resCode, node[ReqRes.Res.ErrorDescriptionNode].InnerText);
        }
        if ((node = doc.SelectSingleNode(ReqRes.Res.AddPortMappingResNode, nsMgr)) != null)
        {
            return new UnsupportedRequest();
        }
        else if ((node = doc.SelectSingleNode(ReqRes.Res.ArrayOfConnections, nsMgr)) != null)
        {
            return new NullWebRequestCreator();
        }
        else if ((node = doc.SelectSingleNode(ReqRes.Res.DestAdress, nsMgr)) != null)
        {
            return
                new BmRequestDestAddressFailure(node[ReqRes.Res.DestAddressNode].InnerText);
        }
        else if ((node = doc.SelectSingleNode(ReqRes.Res.AddCheckNodeEffective, nsMgr)) != null)
        {
            return new BmRequestPortMappingEffec(node, true);
        }
        else if ((node = doc.SelectSingleNode(ReqRes.Res.AddCheckNodeNonEffective, nsMgr)) != null)
        {
            return new BmRequestPortMappingEffec(node, false);
        }

        // No known node matched: the unexpected-response message and the raw content are passed to
        // StatWritef, and null is returned.
        StringUtils.StatWritef(Constants.RESPONSE_UNEXPECTED, Array.Empty<object>());

        StringUtils.StatWritef(resContent, Array.Empty<object>());

        return null;
    }

    internal static void WriteElement(XmlWriter xmlWriter,
                                     string tag,
                                     string value)
    {
        xmlWriter.WriteStartElement(tag);
        xmlWriter.WriteString(value);
        xmlWriter.WriteEndElement();
    }

    internal static XmlWriter CreateXmlWriter(StringBuilder stringBuilder)
    {
        XmlWriterSettings settings = new XmlWriterSettings();

        // Fragment conformance lets callers write several top-level elements without a root, as
        // the request bodies do.
        settings.ConformanceLevel = ConformanceLevel.Fragment;

        return XmlWriter.Create(stringBuilder, settings);
    }
}
