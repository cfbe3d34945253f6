// Stand-in for the WebView2 WinForms control (Microsoft.Web.WebView2.WinForms): shows the fetched page as plain text.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms {
	public class WebView2 : Control {
		private readonly TextBox m_text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

		public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
		public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
		public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

		public CoreWebView2 CoreWebView2 { get; private set; }
		public CoreWebView2Environment Environment { get; private set; }
		public Uri Source { get; private set; }

		/// <summary>Stand-in only: the text of the page shown.</summary>
		public string DocumentText => m_text.Text;

		public WebView2() {
			Controls.Add(m_text);
		}

		public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null) {
			if (CoreWebView2 == null) {
				Environment = environment;
				CoreWebView2 = new CoreWebView2(this);
				CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(null));
			}
			return Task.CompletedTask;
		}

		internal void Show(Uri source, string text) {
			Source = source;
			m_text.Text = text;
		}

		internal void OnNavigationStarting(CoreWebView2NavigationStartingEventArgs e) => NavigationStarting?.Invoke(this, e);

		internal void OnNavigationCompleted(CoreWebView2NavigationCompletedEventArgs e) => NavigationCompleted?.Invoke(this, e);
	}
}
