// Stand-in for the WebView2 engine (Microsoft.Web.WebView2.Core): no renderer; it fetches the page over HTTP,
// shows its text and raises the engine's navigation, message and process-failure events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace Microsoft.Web.WebView2.Core {
	public class CoreWebView2Environment {
		public string UserDataFolder { get; private set; }

		/// <summary>Like the engine, creates the profile folder on first use.</summary>
		public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null) {
			if (userDataFolder != null)
				Directory.CreateDirectory(userDataFolder);
			return Task.FromResult(new CoreWebView2Environment { UserDataFolder = userDataFolder });
		}

		public static string GetAvailableBrowserVersionString() {
			return typeof(CoreWebView2Environment).Assembly.GetName().Version.ToString();
		}
	}

	public class WebView2RuntimeNotFoundException : Exception {
	}

	public class CoreWebView2Settings {
		public bool IsStatusBarEnabled { get; set; } = true;
		public bool AreDefaultContextMenusEnabled { get; set; } = true;
		public bool AreDevToolsEnabled { get; set; } = true;
	}

	public class CoreWebView2 {
		private readonly WinForms.WebView2 m_view;
		private CancellationTokenSource m_loading;

		public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
		public event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed;
		public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;

		public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
		public string Source { get; private set; } = "about:blank";

		/// <summary>Stand-in only: what the host posted to the page (strings as given, JSON as its text).</summary>
		public List<string> PageMessages { get; } = new List<string>();

		internal CoreWebView2(WinForms.WebView2 view) {
			m_view = view;
		}

		/// <summary>Raises NavigationStarting, fetches the page (http/https) and shows its text, then raises NavigationCompleted.</summary>
		public void Navigate(string uri) {
			Load(new Uri(uri));
		}

		private async void Load(Uri uri) {
			var starting = new CoreWebView2NavigationStartingEventArgs(uri.ToString());
			m_view.OnNavigationStarting(starting);
			if (starting.Cancel)
				return;
			m_loading?.Cancel();
			var loading = m_loading = new CancellationTokenSource();
			var status = CoreWebView2WebErrorStatus.Unknown;
			bool success = false;
			string text = string.Empty;
			try {
				using (var client = new HttpClient())
				using (var response = await client.GetAsync(uri, loading.Token)) {
					text = await response.Content.ReadAsStringAsync();
					success = response.IsSuccessStatusCode;
				}
			} catch (Exception ex) {
				status = ex is HttpRequestException ? CoreWebView2WebErrorStatus.CannotConnect : CoreWebView2WebErrorStatus.Unknown;
			}
			if (loading.IsCancellationRequested) {
				success = false;
				status = CoreWebView2WebErrorStatus.OperationCanceled;
			} else {
				Source = uri.ToString();
				m_view.Show(uri, text);
			}
			m_view.OnNavigationCompleted(new CoreWebView2NavigationCompletedEventArgs(success, success ? CoreWebView2WebErrorStatus.Unknown : status));
		}

		public void Stop() {
			m_loading?.Cancel();
		}

		public void Reload() {
			Navigate(Source);
		}

		public void PostWebMessageAsString(string message) {
			PageMessages.Add(message);
		}

		/// <summary>Invalid JSON is refused with an ArgumentException, as by the engine.</summary>
		public void PostWebMessageAsJson(string json) {
			new JavaScriptSerializer().DeserializeObject(json);
			PageMessages.Add(json);
		}

		/// <summary>Stand-in only: the page posts a message (chrome.webview.postMessage) given as JSON.</summary>
		public void PostMessageFromPage(string json) {
			WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(Source, json));
		}

		/// <summary>Stand-in only: the page asks for a new window (window.open).</summary>
		public void OpenWindowFromPage(string uri) {
			var e = new CoreWebView2NewWindowRequestedEventArgs(uri);
			NewWindowRequested?.Invoke(this, e);
		}

		/// <summary>Stand-in only: a browser or render process of the engine fails.</summary>
		public void FailProcess(CoreWebView2ProcessFailedKind kind, CoreWebView2ProcessFailedReason reason, int exitCode) {
			ProcessFailed?.Invoke(this, new CoreWebView2ProcessFailedEventArgs(kind, reason, exitCode));
		}
	}
}
