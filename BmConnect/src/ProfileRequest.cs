/*
 * Serializes a session into a three-element XML fragment and wraps it, with a fixed action name,
 * in a SOAP request through base-class helpers.
 */
using System.Net;
using System.Text;
using System.Xml;

/// <exclude />
internal sealed class ProfileRequest : ServiceRequest
{
  private SessionToken session;

  public ProfileRequest(SessionToken session, RequestOptions options)
    : base(options)
  {
    this.session = session;
  }

  public override WebRequest GetWebRequest(out byte[] body)
  {
    StringBuilder builder = new StringBuilder(256);
    XmlWriter writer = CreateXmlWriter(builder);

    WriteElement(writer, LiteralStore.ahk(-1923396376), string.Empty);
    WriteElement(writer, LiteralStore.ahk(-1923396364), session.GetSlot().ToString(Culture));
    // The owner, cast to int, picks the text: zero gives the first literal, any other value the
    // second.
    WriteElement(writer, LiteralStore.ahk(-1923396414), (int)session.GetOwner() == 0 ? LiteralStore.ahk(-1923396442) : LiteralStore.ahk(-1923396436));
    writer.Flush();
    return CreateSoapRequest(LiteralStore.ahk(-1923396606), builder.ToString(), out body);
  }
}
