/*
 * Writes a session's details and the local address as XML elements and wraps them in a SOAP
 * request. It returns the WebRequest and hands back the request bytes through the out parameter.
 */
using System.Globalization;
using System.Net;
using System.Text;

sealed class XmlWebRequest : ServiceRequest
{
    private IPAddress localAddress;
    private SessionToken session;

    public XmlWebRequest(SessionToken session, IPAddress address, RequestOptions options) : base(options)
    {
        this.session = session;
        localAddress = address;
    }

    public override WebRequest GetWebRequest(out byte[] request)
    {
        var culture = CultureInfo.InvariantCulture;
        var sb = new StringBuilder(256);
        var writer = CreateXmlWriter(sb);

        WriteElement(writer, LiteralStore.ahk(-1923396376), string.Empty);
        WriteElement(writer, LiteralStore.ahk(-1923396364), session.GetSlot().ToString(culture));
        // An owner value of zero selects the first literal, and any other owner value selects the
        // second.
        WriteElement(writer, LiteralStore.ahk(-1923396414), (int)session.GetOwner() == 0
            ? LiteralStore.ahk(-1923396442)
            : LiteralStore.ahk(-1923396436));
        WriteElement(writer, LiteralStore.ahk(-1923396424), session.GetRank().ToString(culture));
        WriteElement(writer, LiteralStore.ahk(-1923396474), localAddress.ToString());
        WriteElement(writer, LiteralStore.ahk(-1923396498), LiteralStore.ahk(-1923392917));
        // If the session token is null or empty, a fixed literal is written in its place instead
        // of the token.
        WriteElement(writer, LiteralStore.ahk(-1923396481), string.IsNullOrEmpty(session.GetToken())
            ? LiteralStore.ahk(-1923396513)
            : session.GetToken());
        // Unlike the other numbers here, this value is formatted with the current culture.
        WriteElement(writer, LiteralStore.ahk(-1923396562), session.GetLifetimeSeconds().ToString());

        // The writer is flushed so every element is in the StringBuilder before its text is read.
        writer.Flush();
        return CreateSoapRequest(LiteralStore.ahk(-1923396555), sb.ToString(), out request);
    }
}
