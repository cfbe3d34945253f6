using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;

/// <summary>
/// A gateway found by SSDP: where its description is (LOCATION of the answer), and, once resolved,
/// the control URL and type of its WAN connection service, to which the SOAP requests go.
/// </summary>
internal sealed class RequestOptions : UpnpDevice
{
    private IPAddress localIp;
    private string serviceType;
    private Uri location;
    private Uri control;
    private DateTime lastSeen = DateTime.Now;

    public RequestOptions(IPAddress localIp, string ssdpMessage, string serviceType)
    {
        this.localIp = localIp;
        this.serviceType = serviceType;
        foreach (string line in ssdpMessage.Split('\n'))
        {
            if (line.StartsWith("LOCATION:", StringComparison.OrdinalIgnoreCase))
            {
                location = new Uri(line.Substring(9).Trim());
            }
        }
        if (location == null)
        {
            throw new FormatException("SSDP message without LOCATION");
        }
    }

    public string GetId()
    {
        return location.ToString();
    }

    public override bool Equals(object obj)
    {
        return obj is RequestOptions other && other.GetId() == GetId();
    }

    public override int GetHashCode()
    {
        return GetId().GetHashCode();
    }

    public override string ToString()
    {
        return GetId();
    }

    public override void UpdateLastSeen(DateTime time)
    {
        lastSeen = time;
    }

    public IPAddress ExtIp()
    {
        return IPAddress.Parse(control.Host);
    }

    /// <summary>
    /// Port and path of the control URL, appended to the address by the requests.
    /// </summary>
    public string ExtPort()
    {
        return ":" + control.Port + control.PathAndQuery;
    }

    public string ExtTargetNamespace()
    {
        return serviceType;
    }

    /// <summary>
    /// Reads the device description on a pool thread; calls back only when it holds the service.
    /// </summary>
    public void Resolve(DeviceAddedHandler resolved)
    {
        ThreadPool.QueueUserWorkItem(delegate
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                using (WebResponse response = WebRequest.Create(location).GetResponse())
                {
                    doc.Load(response.GetResponseStream());
                }
                foreach (XmlNode service in doc.GetElementsByTagName("service"))
                {
                    if (service["serviceType"]?.InnerText == serviceType)
                    {
                        control = new Uri(location, service["controlURL"].InnerText);
                        resolved(this);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                UpnpControlPoint.WriteTrace("Device {0} not resolved: {1}", new object[] { location, e.Message });
            }
        });
    }

    public override IPAddress GetExternalIP()
    {
        return ((BmRequestDestAddressFailure)Call(new ExternalAddressRequest(this))).Address;
    }

    public override void AddPortMapping(SessionToken mapping)
    {
        Call(new XmlWebRequest(mapping, localIp, this));
    }

    public override void DeletePortMapping(SessionToken mapping)
    {
        Call(new ProfileRequest(mapping, this));
    }

    /// <summary>
    /// Sends the request and parses the reply; an error reply throws.
    /// </summary>
    private ServiceRequest Call(ServiceRequest request)
    {
        WebRequest webRequest = request.GetWebRequest(out byte[] body);
        using (Stream stream = webRequest.GetRequestStream())
        {
            stream.Write(body, 0, body.Length);
        }
        WebResponse response;
        try
        {
            response = webRequest.GetResponse();
        }
        catch (WebException e) when (e.Response != null)
        {
            response = e.Response;
        }
        string text;
        using (response)
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
        {
            text = reader.ReadToEnd();
        }
        ServiceRequest reply = ServiceRequest.CreateFromXml(this, text);
        if (reply is BmRequestAddPortMappingFailure failure)
        {
            throw new WebException("UPnP error " + failure.ErrorCode + ": " + failure.Description);
        }
        return reply;
    }
}
