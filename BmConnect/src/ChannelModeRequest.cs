/*
 * Builds the SOAP request for one port and protocol. Three sibling elements are written to a
 * buffer: an empty service, the channel number as the port, and TCP or UDP. CreateSoapRequest then
 * wraps that buffer.
 */
#region Using Directives

using System.Net;
using System.Text;
using System.Xml;
using BosMon.Exceptions;
using BosMon.Gui;

#endregion

internal sealed class ChannelModeRequest : ServiceRequest
{
    internal SessionOwner Mode;
    internal int Channel;

    public ChannelModeRequest(SessionOwner mode,
                              int channel,
                              RequestOptions options)
        : base(options)
    {
        this.Mode = mode;
        this.Channel = channel;
    }

    public override WebRequest
    GetWebRequest(out byte[] outData)
    {

        StringBuilder content = new StringBuilder(64);
        XmlWriter writer = CreateXmlWriter(content);

        WriteElement(writer, ReqRes.Req.Service, string.Empty);

        WriteElement(writer, ReqRes.Req.Port, Channel.ToString());

        // Any mode other than SessionOwner.Tcp is sent as UDP.
        WriteElement(writer, ReqRes.Req.Protocol,
                     (Mode == SessionOwner.Tcp ? Constants.PROTO_TCP : Constants.PROTO_UDP));

        // Flush pushes the writer's buffered output into the StringBuilder; without it the body
        // read below could be incomplete.
        writer.Flush();

        return CreateSoapRequest(BmConnectController.TargetReq,
                                 content.ToString(),
                                 out outData);
    }
}
