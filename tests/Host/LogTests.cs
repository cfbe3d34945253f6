using System;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Log;
using TelegramFilter.Filter;
using TelegramFilter.Gui;
using Tests.P035_part;
using Xunit;

namespace Tests.Host {
	public class LogTests {
		[Fact]
		public void ModifierWhoseFilterListFailsShowsItsErrorInTheLogBox() {
			using (var host = TestHost.Create(true)) {
				AddTelegramDescriptions.AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(-1); // as in the program (032 cannot start); a test before may have set it
				TelegramModifierTests.WithEditor(host, f => {
					TelegramModifierTests.Add(f, false, "a", "b", "", false, false);
					TelegramModifierTests.Find<EditFilterListControl>(f, "eflModifierFilter").FilterList.Add(new PocsagFilterItem(true, "^77", null, null, null));
					TelegramModifierTests.Click(f, "bClose");
					return true;
				});
				host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(new PocsagTelegram(1, "7712345", "a", "a", 0, 1, null)));
				Func<bool> logged = () => host.MainForm.LogOutput.Lines.Any(l => l.Contains("[Fatal] S-1281526960 S-1281527125: S-1281527168"));
				for (int i = 0; i < 250 && !logged(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
				Assert.True(logged());
			}
		}

		[Fact]
		public void LinesBelowTheSeverityAreLeftOut() {
			using (var host = TestHost.Create(false)) {
				BosMonLog.Severity = LogSeverity.Debug;
				foreach (LogSeverity s in new[] { LogSeverity.Trace, LogSeverity.Debug, LogSeverity.Info, LogSeverity.Error })
					BosMonLog.WriteLine(s, "module", "method", "line");
				BosMonLog.Severity = LogSeverity.Warning;
				BosMonLog.WriteLine(LogSeverity.Info, "module", "method", "info after");
				BosMonLog.WriteLine(LogSeverity.Warning, "module", "method", "warning after");
				Application.DoEvents();
				Assert.Equal(new[] { "[Debug] module method: line", "[Info] module method: line", "[Error] module method: line", "[Warning] module method: warning after" },
					host.MainForm.LogOutput.Lines.Where(l => l.Contains("module method")).Select(l => l.Substring(9)));
			}
		}
	}
}
