/*
 * Asks an HTTP endpoint for this host's public addresses and checks what comes back.
 * DetectPublicAddresses fetches the configured URL through the default proxy, parses the reply as
 * XML and reads the html/body and html/body6 text as IPv4 and IPv6. ValidateAddresses then rejects
 * a pair where both are null or either has the wrong address family. FindNode is a separate
 * depth-first search over an XmlNode tree by element name and an optional id attribute.
 */
using System.Net;
using System.Net.Sockets;

using BosMon.Exceptions;
using BosMon.Utils;

using System.Xml;

/// <summary>
/// BosMon Global IP.
/// グローバルIPアドレスを取得する.
/// </summary>
internal sealed class PublicIpDetector
{
    /// <summary>
    /// グローバルIPアドレス(IPVv4)
    /// </summary>
    private IPAddress mv4Ip;
    /// <summary>
    /// グローバルIPアドレス(IPVv6)
    /// </summary>
    private IPAddress mv6Ip;

    /// <summary>
    /// グローバルIPアドレスを返却するURL
    /// </summary>
    private string surl = "http://checkip.dyndns.org/";

    /// <summary>
    /// Replaces the endpoint for later DetectPublicAddresses calls; the string is only parsed when
    /// WebRequest.Create runs.
    /// </summary>
    public void SetUrl(string url)
    {
        surl = url;
    }

    public PublicIpDetector(string vsBosMonKey)
    {
    }

    /// <summary>
    /// 指定したURLをコールして返却されるグローバルIPを検索する.
    /// </summary>
    /// <param name="voIpv4">グローバルIPアドレス(IPv4)</param>
    /// <param name="voIpv6">グローバルIPアドレス(IPv6)</param>
    public void DetectPublicAddresses(out IPAddress voIpv4, out IPAddress voIpv6)
    {
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(surl);

        req.Proxy = WebRequest.DefaultWebProxy;

        using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
        {
            // Any other content type, even the same type with a differently spelled charset,
            // aborts with BosMonIOException before parsing.
            if (res == null || res.ContentType != "text/xml; charset=utf-8") throw new BosMonIOException();
            XmlDocument xml = new XmlDocument();
            // With no resolver, external DTDs and entities named in the reply are not fetched
            // while loading.
            xml.XmlResolver = null;
            xml.Load(res.GetResponseStream());

            XmlNode ip = xml.SelectSingleNode("html/body");
            XmlNode ip6 = xml.SelectSingleNode("html/body6");
            // A missing element, or text that does not parse as an address, gives null instead of
            // an exception, so each family can be absent on its own.
            if (ip == null || !IPAddress.TryParse(ip.InnerText, out voIpv4))
            {
                voIpv4 = null;
            }
            if (ip6 == null || !IPAddress.TryParse(ip6.InnerText, out voIpv6))
            {
                voIpv6 = null;
            }
        }
    }

    /// <summary>
    /// 有効なグローバルIPアドレスであるか判定を行う.
    /// </summary>
    public bool IsAddressAllowed(IPAddress vIpv6)
    {
        return true;
    }

    /// <summary>
    /// 念のためのチェック処理
    /// null && null にならないことを保証するための操作
    /// </summary>
    /// <param name="voIpv4">IPVv4</param>
    /// <param name="voIpv6">IPVv6</param>
    public void ValidateAddresses(IPAddress voIpv4, IPAddress voIpv6)
    {
        // Fails only when both are null, so one missing family is accepted. For example, an IPv6
        // address passed as voIpv4 passes this check and then fails the next one with BCON0000.
        if ((voIpv4 == null) && (voIpv6 == null))
        {
            throw new BosMonArgumentNullException();
        }

        if ((voIpv4 != null) && (voIpv4.AddressFamily != AddressFamily.InterNetwork))
        {
            throw new BosMonArgumentException(ErrMsgs.BCON0000);
        }

        if ((voIpv6 != null) && (voIpv6.AddressFamily != AddressFamily.InterNetworkV6))
        {
            throw new BosMonArgumentException(ErrMsgs.BCON0000);
        }
    }

    public XmlNode FindNode(XmlNode vNode, string vsKeyNodeName, string vsKey)
    {
        return this.FindNode(vNode, vsKeyNodeName, vsKey, true);
    }

    /// <summary>
    /// コンフィグファイルから要素を再帰的に探し出す.
    /// </summary>
    /// <param name="vNode">キーを探し出す要素または対象とする下位要素</param>
    /// <param name="vsKeyNodeName">ノード名</param>
    /// <param name="vsKey">探し出したいキー. null の場合はノード名のみで判定する.</param>
    /// <param name="throwEx">キーが存在しなかった場合、exception を投げるか。</param>
    /// <returns>XmlNode</returns>
    public XmlNode FindNode(XmlNode vNode, string vsKeyNodeName, string vsKey, bool throwEx)
    {
        // The node is tested before its children, so the first match in document order wins.
        if (vNode.Name == vsKeyNodeName)
        {
            if (vsKey == null || vNode.Attributes.GetNamedItem("id").Value == vsKey)
            {
                return vNode;
            }
        }

        foreach (XmlNode node in vNode.ChildNodes)
        {
            XmlNode n;
            // Recursive calls pass false, so only the outermost call decides whether a miss throws
            // KeyNotFoundException.
            if ((n = this.FindNode(node, vsKeyNodeName, vsKey, false)) != null)
            {
                return n;
            }
        }

        if (!throwEx)
        {
            return null;
        }
        else
        {
            throw new System.Collections.Generic.KeyNotFoundException();
        }
    }
}
