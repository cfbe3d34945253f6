/*
 * Sends one revision number as the only element of an XML fragment, which the base class wraps
 * into a SOAP request under a fixed action name.
 */
using System.Net;
using System.Text;
using System.Xml;

/// <exclude />
internal sealed class RevisionRequest : ServiceRequest
{
  private int revision;

  public RevisionRequest(int revision, RequestOptions options)
    : base(options)
  {
    this.revision = revision;
  }

  public override WebRequest GetWebRequest(out byte[] body)
  {
    StringBuilder builder = new StringBuilder(128);
    XmlWriter writer = CreateXmlWriter(builder);

    WriteElement(writer, LiteralStore.ahk(-1923396246), revision.ToString());
    writer.Flush();
    return CreateSoapRequest(LiteralStore.ahk(-1923396276), builder.ToString(), out body);
  }
}
