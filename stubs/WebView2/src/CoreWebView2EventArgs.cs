// Stand-in for the WebView2 engine's event arguments and enums (Microsoft.Web.WebView2.Core), as far as the parts use them.
using System;

namespace Microsoft.Web.WebView2.Core {
	public enum CoreWebView2ProcessFailedKind {
		BrowserProcessExited,
		RenderProcessExited,
		RenderProcessUnresponsive
	}

	public enum CoreWebView2ProcessFailedReason {
		Unexpected,
		Unresponsive,
		Terminated,
		Crashed
	}

	public enum CoreWebView2WebErrorStatus {
		Unknown,
		CannotConnect,
		OperationCanceled
	}

	public class CoreWebView2ProcessFailedEventArgs : EventArgs {
		public CoreWebView2ProcessFailedKind ProcessFailedKind { get; }
		public CoreWebView2ProcessFailedReason Reason { get; }
		public int ExitCode { get; }

		internal CoreWebView2ProcessFailedEventArgs(CoreWebView2ProcessFailedKind kind, CoreWebView2ProcessFailedReason reason, int exitCode) {
			ProcessFailedKind = kind;
			Reason = reason;
			ExitCode = exitCode;
		}
	}

	public class CoreWebView2InitializationCompletedEventArgs : EventArgs {
		public bool IsSuccess => InitializationException == null;
		public Exception InitializationException { get; }

		internal CoreWebView2InitializationCompletedEventArgs(Exception ex) {
			InitializationException = ex;
		}
	}

	public class CoreWebView2NewWindowRequestedEventArgs : EventArgs {
		public string Uri { get; }
		public bool Handled { get; set; }

		internal CoreWebView2NewWindowRequestedEventArgs(string uri) {
			Uri = uri;
		}
	}

	public class CoreWebView2NavigationStartingEventArgs : EventArgs {
		public string Uri { get; }
		public bool Cancel { get; set; }

		internal CoreWebView2NavigationStartingEventArgs(string uri) {
			Uri = uri;
		}
	}

	public class CoreWebView2NavigationCompletedEventArgs : EventArgs {
		public bool IsSuccess { get; }
		public CoreWebView2WebErrorStatus WebErrorStatus { get; }

		internal CoreWebView2NavigationCompletedEventArgs(bool success, CoreWebView2WebErrorStatus status) {
			IsSuccess = success;
			WebErrorStatus = status;
		}
	}

	public class CoreWebView2WebMessageReceivedEventArgs : EventArgs {
		public string Source { get; }
		public string WebMessageAsJson { get; }

		internal CoreWebView2WebMessageReceivedEventArgs(string source, string json) {
			Source = source;
			WebMessageAsJson = json;
		}

		/// <summary>The message as text when the page posted a string; otherwise ArgumentException, as by the engine.</summary>
		public string TryGetWebMessageAsString() {
			if (new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(WebMessageAsJson) is string s)
				return s;
			throw new ArgumentException("The message posted is not a string.");
		}
	}
}
