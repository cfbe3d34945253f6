using System.Linq;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.UserManagement;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	public class PreferencesTests {
		[Fact]
		public void TelegramsAccessRuleIsRegisteredAndTheMailServerPageKeepsItsSettingsAcrossRestart() {
			using (var host = CountingProvider.Start(out var provider)) {
				IAccessRule rule = AccessManager.GetInstance().AccessRules.Single(r => r.Description == "Telegrams");
				Assert.Equal(AccountType.Human, rule.AccountType);
				Assert.Equal(AccessResult.Allowed, rule.CheckPath("telegrams"));
				Assert.NotEqual(AccessResult.Allowed, rule.CheckPath("other"));
				var page = (IPreferencesUserControl)host.ConfigPages.Single(p => p.Item1 == "Telegrams").Item3;
				page.LoadSettings();
				Ui.Get<TextBox>(page, "m_oMqttTopic").Text = "smtp.example";
				Ui.Get<TextBox>(page, "m_oOwnerSign").Text = "587";
				Ui.Get<ComboBox>(page, "m_oMqttReceiveMode").SelectedIndex = 1;
				Assert.True(page.SaveSettings());
				Assert.NotNull(Alarms.Controller.GetWorkerSession());
			}
			using (var host = CountingProvider.Start(out var provider, keepSettings: true)) {
				var page = (IPreferencesUserControl)host.ConfigPages.Single(p => p.Item1 == "Telegrams").Item3;
				page.LoadSettings();
				Assert.Equal("smtp.example", Ui.Get<TextBox>(page, "m_oMqttTopic").Text);
				Assert.Equal("587", Ui.Get<TextBox>(page, "m_oOwnerSign").Text);
				Assert.Equal(1, Ui.Get<ComboBox>(page, "m_oMqttReceiveMode").SelectedIndex);
			}
			Assert.Empty(AccessManager.GetInstance().AccessRules.Where(r => r.Description == "Telegrams"));
		}
	}
}
