// Stand-in for the router (UPnP Internet gateway) and for the public-address page that BmConnect
// asks: answers any SSDP datagram on 127.0.0.1:1900 with its description URL, serves the
// description, takes SOAP control requests, and serves /ip with a fixed documentation address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInRemote {
	public sealed class Router : IDisposable {
		public const string PublicAddress = "203.0.113.7";
		private const string Service = "urn:schemas-upnp-org:service:WANIPConnection:1";
		private readonly UdpClient m_ssdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1900));
		private readonly HttpListener m_http = new HttpListener();
		/// <summary>SOAP actions received, each with its body.</summary>
		public readonly List<string> Requests = new List<string>();
		public readonly string BaseUrl;

		public Router(int httpPort) {
			BaseUrl = "http://127.0.0.1:" + httpPort + "/";
			m_http.Prefixes.Add(BaseUrl);
			m_http.Start();
			new Thread(Ssdp) { IsBackground = true }.Start();
			new Thread(Http) { IsBackground = true }.Start();
		}

		private void Ssdp() {
			try {
				while (true) {
					IPEndPoint from = null;
					m_ssdp.Receive(ref from);
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nST: " + Service + "\r\nLOCATION: " + BaseUrl + "desc.xml\r\n\r\n");
					m_ssdp.Send(answer, answer.Length, from);
				}
			} catch (Exception) { }
		}

		private void Http() {
			try {
				while (true) {
					HttpListenerContext context = m_http.GetContext();
					string path = context.Request.Url.AbsolutePath, body;
					if (path == "/ip") {
						context.Response.ContentType = "text/xml; charset=utf-8";
						body = "<html><body>" + PublicAddress + "</body></html>";
					} else if (path == "/desc.xml") {
						body = "<root><device><serviceList><service><serviceType>" + Service + "</serviceType><controlURL>/ctl</controlURL></service></serviceList></device></root>";
					} else {
						string action = context.Request.Headers["SOAPAction"].Trim('"');
						action = action.Substring(action.IndexOf('#') + 1);
						lock (Requests) { Requests.Add(action + " " + new StreamReader(context.Request.InputStream).ReadToEnd()); }
						string result = action == "GetExternalIPAddress" ? "<NewExternalIPAddress>" + PublicAddress + "</NewExternalIPAddress>" : "";
						body = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><u:" + action + "Response xmlns:u=\"" + Service + "\">" + result + "</u:" + action + "Response></s:Body></s:Envelope>";
					}
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			} catch (Exception) { }
		}

		public void Dispose() {
			m_ssdp.Close();
			m_http.Close();
		}
	}
}
