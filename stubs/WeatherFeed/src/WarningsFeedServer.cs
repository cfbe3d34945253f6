// Stand-in for the remote weather-warnings feed that WeatherInformation's CellFeedPoller polls (the real
// service and its address are not to be had). A plain HTTP server on loopback: it answers every GET with an
// XML document built as the poller's parser reads it: a root element holding one element per warning (each
// warning's fields as child elements) and a change mark (a number that grows with every change). The element
// names are handed in by the caller, since the parser's names are hidden texts. It keeps each request's headers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace StandInWeatherFeed
{
	public sealed class WarningsFeedServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string rootName, warningName, changeMarkName;
		private readonly List<KeyValuePair<string, string>[]> warnings = new List<KeyValuePair<string, string>[]>();
		private readonly List<NameValueCollection> requests = new List<NameValueCollection>();
		private ulong changeMark = 1;

		public WarningsFeedServer(string rootName, string warningName, string changeMarkName)
		{
			this.rootName = rootName;
			this.warningName = warningName;
			this.changeMarkName = changeMarkName;
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string Url { get; }

		/// <summary>Where set, served instead of the document (to try a malformed feed).</summary>
		public string Override { get; set; }

		/// <summary>The headers of each request so far.</summary>
		public NameValueCollection[] Requests { get { lock (requests) return requests.ToArray(); } }

		/// <summary>Adds a warning with these fields (element name, text).</summary>
		public void Add(params KeyValuePair<string, string>[] fields)
		{
			lock (warnings)
			{
				warnings.Add(fields);
				changeMark++;
			}
		}

		public void Clear()
		{
			lock (warnings)
			{
				warnings.Clear();
				changeMark++;
			}
		}

		public string Document()
		{
			StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><" + rootName + ">");
			lock (warnings)
			{
				foreach (KeyValuePair<string, string>[] warning in warnings)
				{
					xml.Append('<').Append(warningName).Append('>');
					foreach (KeyValuePair<string, string> field in warning)
						xml.Append('<').Append(field.Key).Append('>').Append(SecurityElement.Escape(field.Value)).Append("</").Append(field.Key).Append('>');
					xml.Append("</").Append(warningName).Append('>');
				}
				xml.Append('<').Append(changeMarkName).Append('>').Append(changeMark).Append("</").Append(changeMarkName).Append('>');
			}
			return xml.Append("</").Append(rootName).Append('>').ToString();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				lock (requests)
					requests.Add(new NameValueCollection(context.Request.Headers));
				byte[] body = Encoding.UTF8.GetBytes(Override ?? Document());
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
