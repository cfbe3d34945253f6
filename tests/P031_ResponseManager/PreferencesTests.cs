using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.UserManagement;
using ResponseManager;
using Tests.P036_PelneNor;
using XPTable.Editors;
using XPTable.Models;
using Xunit;

namespace Tests.P031_ResponseManager {
	public class PreferencesTests {
		[Fact]
		public void StatusesAndAProfileEditedOnThePreferencesPageAreKeptAcrossRestart() {
			using (var host = TestHost.Create(true)) {
				var tag = new AccountTag(0, "Crew");
				((ICollection<AccountTag>)host.AccessManager.AccountTags).Add(tag);
				var page = host.ConfigPages.Select(p => p.Item3).OfType<ResponseStatusPreferences>().Single();
				page.LoadSettings();
				Table statuses = Ui.Get<Table>(page, "tableStatus");
				Assert.Equal(10, statuses.TableModel.Rows.Count);
				statuses.TableModel.Rows[1].Cells[1].Text = "On my way";
				statuses.TableModel.Rows[1].Cells[2].Data = Color.Green;
				// the status kind is chosen in the cell's drop-down: the row's status is offered to profiles from then on
				statuses.EditCell(1, 0);
				((ComboBoxCellEditor)statuses.EditingCellEditor).ComboBox.SelectedItem = "Verfügbar";
				statuses.StopEditing();

				Ui.Show<AccountEditForm, bool>(() => { Ui.Get<Button>(page, "buttonAdd").PerformClick(); return true; }, f => {
					Ui.Get<TextBox>(f, "txtName").Text = "Engine";
					// only the statuses that are neither Unknown nor Ignore are offered
					Row item = Ui.Get<Table>(f, "lvwResponseItems").TableModel.Rows.Cast<Row>().Single();
					item.Cells[0].Checked = true;
					Ui.Get<ComboBox>(f, "cbAccountTag").SelectedItem = tag;
					Ui.Get<Button>(f, "btnOK").PerformClick();
				});
				Assert.StartsWith("Engine: On my way", Ui.Get<Table>(page, "tableProfiles").TableModel.Rows[0].Cells[0].Text);
				Assert.True(page.SaveSettings());
				((StandInHost.AccountManager)host.AccessManager).Save(); // the host keeps its account tags in the settings file
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				IResponseStatus status = ResponseTests.Statuses[1];
				Assert.Equal("On my way", status.Description);
				Assert.Equal(RESPONSE_STATUS_TYPE.Available, status.StatusType);
				Assert.Equal(Color.Green.ToArgb(), status.StatusColor.ToArgb());
				IResponseProfile profile = ResponseManagementPlugin.GetInstance().ResponseProfiles.Single();
				Assert.Equal("Engine", profile.Name);
				Assert.Equal(new[] { 1 }, profile.ResponseStatuses.Select(s => s.Value));
				Assert.Equal("Crew", profile.Tag.Name);
			}
		}
	}
}
