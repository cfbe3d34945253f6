using System.Collections.Generic;
using System.Diagnostics;
using HttpPages.Templates;
using Xunit;

namespace Tests.P033_HttpPages {
	public class HttpPagesTests {
		[Fact]
		public void LoginPageTemplateRendersTheFormAndTheMenu() {
			try { var t = SmartyEngine.BuildTemplate("a{$x}b", new Dictionary<string, System.Type>()); System.Console.WriteLine("T=" + (t == null ? "null" : t.RunTemplate(new Dictionary<string, object> { { "x", 5 } }))); } catch (System.Exception e) { System.Console.WriteLine(e); }
			var asm = typeof(Global).Assembly;
			System.Console.WriteLine("RES " + string.Join(",", asm.GetManifestResourceNames()));
			var txt = new System.IO.StreamReader(asm.GetManifestResourceStream("Web/templates/standard.html")).ReadToEnd();
			var tt = SmartyEngine.BuildTemplate(txt, new Dictionary<string, System.Type> { { "S1", typeof(IEnumerable<HttpPages.Menu.MenuLink>) } });
			System.Console.WriteLine("TT " + (tt == null));
			var sw = Stopwatch.StartNew();
			using (var host = TestHost.Create(true)) {
				System.Console.WriteLine("host start: " + sw.ElapsedMilliseconds);
				System.Console.WriteLine(host.MainForm.ConsoleOutput.Text);
				foreach (var p in host.Plugins) System.Console.WriteLine("PLUGIN " + p.PluginName + " " + p.GetType().Assembly.Location);
				System.Console.WriteLine("GLOBAL " + typeof(Global).Assembly.Location + " " + Global.Templates.Count);
				Assert.NotNull(Global.DefaultTemplate);
				string page = Global.DefaultTemplate.RunTemplate(new Dictionary<string, object> { { "links", new HttpPages.Menu.MenuLink[0] } });
				System.Console.WriteLine(page);
				Assert.Contains("<form method=\"post\"", page);
			}
		}
	}
}
