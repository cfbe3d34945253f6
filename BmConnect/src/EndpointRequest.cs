/*
 * Builds a body-less web request whose URL joins a stored prefix, the endpoint's text form and the
 * path, with one fixed header and a fixed method.
 */
using System.Diagnostics;
using System.Net;

/// <exclude/>
internal sealed class EndpointRequest : ServiceRequest
{
  private string path;
  private EndPoint endPoint;

  public EndpointRequest(string path, EndPoint endPoint)
    : base(null)
  {
    // Invalid arguments are only traced; construction still goes on and stores them.
    if (string.IsNullOrEmpty(path))
    {
      Trace.WriteLine(LiteralStore.ahk(-1923396307));
    }
    if (endPoint == null)
    {
      Trace.WriteLine(LiteralStore.ahk(-1923396297));
    }
    this.path = path;
    this.endPoint = endPoint;
  }

  public override WebRequest GetWebRequest(out byte[] body)
  {
    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(LiteralStore.ahk(-1923396327) + endPoint.ToString() + path);

    request.Headers.Add(LiteralStore.ahk(-1923395857), LiteralStore.ahk(-1923395851));
    request.Method = LiteralStore.ahk(-1923395890);
    body = new byte[0];
    return request;
  }
}
