using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Gui;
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

		[Fact]
		public void ADelayWithoutUnitAnswersInvalidBeforeAnythingIsWritten() {
			using (var host = TestHost.Create(true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<ResponseStatusPreferences>().Single();
				page.LoadSettings();
				Ui.Get<Table>(page, "tableStatus").TableModel.Rows[1].Cells[1].Text = "On my way";
				Ui.Get<ComboBox>(page, "comboBoxMsgDelay").Text = "30";
				Assert.False(page.SaveSettings());
				Assert.NotEqual("On my way", ResponseTests.Statuses[1].Description);
			}
		}

		[Fact]
		public void DisabledProgressCellAtZeroPercentPaints() {
			using (var form = new Form()) {
				var table = new Table { ColumnModel = new ColumnModel(), TableModel = new TableModel(), Size = new Size(200, 60) };
				table.ColumnModel.Columns.Add(new ProgressBarColumn("Done", 100));
				table.TableModel.Rows.Add(new Row(new Cell(0) { Enabled = false }));
				form.Controls.Add(table);
				form.Show();
				using (var bitmap = new Bitmap(table.Width, table.Height))
				using (var g = Graphics.FromImage(bitmap))
					typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
						.Invoke(table, new object[] { new PaintEventArgs(g, table.ClientRectangle) });
			}
		}

		[Fact]
		public void TheColumnComparerSortsANullCellFirst() {
			var comparer = new XPTable.Sorting.TextComparer(new TableModel(), 0, SortOrder.Ascending);
			Assert.Equal(-1, comparer.Compare(null, new Cell("Crew")));
			Assert.Equal(0, comparer.Compare(null, null));
		}

		[Fact]
		public void ResponsesOfTheStatusChosenForDeletionGoBackToNoResponseAfterTheChosenTime() {
			using (var host = TestHost.Create(true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<ResponseStatusPreferences>().Single();
				Table statuses = Ui.Get<Table>(page, "tableStatus");
				statuses.EditCell(1, 0);
				((ComboBoxCellEditor)statuses.EditingCellEditor).ComboBox.SelectedItem = "Verfügbar";
				statuses.StopEditing();
				Assert.True(page.SaveSettings());
				// opened again: the deletion offers the statuses that are neither Unknown nor Ignore
				page.LoadSettings();
				Ui.Get<BosMonSectionCheckBox>(page, "checkBoxStatusMultipleEnable").Checked = true;
				Ui.Get<ComboBox>(page, "comboBoxMsgDelay").Text = "1 Stunde";
				Ui.Get<ComboBox>(page, "comboBoxHiStatus").SelectedIndex = 0;
				Assert.True(page.SaveSettings());
				Assert.Equal(3600000, ResponseTests.Context.Settings.ImplosionLimitMilliseconds);

				var old = ResponseTests.Context.GetAccountManager().GetResponseAccount(ResponseTests.AddAccount(host, 31021, "old"));
				var fresh = ResponseTests.Context.GetAccountManager().GetResponseAccount(ResponseTests.AddAccount(host, 31022, "fresh"));
				old.Update(new Response(ResponseTests.Statuses[1], System.DateTime.UtcNow.AddHours(-2).Ticks));
				fresh.Update(new Response(ResponseTests.Statuses[1]));
				ResponseTests.Context.StatusMultipleTimer.Tick(); // its minute
				Assert.Same(ResponseTests.Statuses[0], old.Response.Status);
				Assert.Same(ResponseTests.Statuses[1], fresh.Response.Status);
			}
		}
	}
}
