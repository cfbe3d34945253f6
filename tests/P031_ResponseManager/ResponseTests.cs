using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BosMon.UserManagement;
using ResponseManager;
using StandInHost;
using Xunit;

namespace Tests.P031_ResponseManager {
	public class ResponseTests {
		internal static PluginContext Context => ResponseManagementPlugin.GetInstance().Context;
		internal static IAvailableResponseStatuses Statuses => ResponseManagementPlugin.GetInstance().Statuses;

		internal static StandInHost.Account AddAccount(HostApplication host, int id, string name, params AccountTag[] tags) {
			var account = new StandInHost.Account(id, name, "x", AccountType.User) { Tags = tags };
			host.AccessManager.Accounts.Add(account);
			return account;
		}

		/// <summary>Gives status <paramref name="value"/> a type and description, as the preferences page does.</summary>
		internal static void SetStatus(int value, RESPONSE_STATUS_TYPE type, string description) {
			((ResponseStatusEntry)Statuses[value]).SetStatusType(type);
			((ResponseStatusEntry)Statuses[value]).SetDescription(description);
		}

		[Fact]
		public void AResponseChangesTheAccountsStatusAndExpires() {
			using (HostApplication host = TestHost.Create(true)) {
				var old = AddAccount(host, 31001, "firefighter");
				var fresh = AddAccount(host, 31002, "driver");
				var processor = host.GetEventProcessor<IResponseEventProcessor>("Response");
				ResponseEventArgs received = null;
				Context.GetAccountManager().ResponseReceived += (s, e) => received = e;

				processor.GetResponseAccount(old).Update(new Response(Statuses[2], DateTime.UtcNow.Ticks - TimeSpan.FromDays(2).Ticks));
				Assert.Same(Statuses[2], processor.GetResponseAccount(old).Response.Status);
				Assert.Same(old, received.Account.UserAccount);
				processor.GetResponseAccount(fresh).Update(new Response(Statuses[2]));
				Assert.Contains(processor.GetResponseAccount(old), processor.DefaultGroup);

				// the updater's minute: a response older than the expiry time (a day) gets the expired status (0)
				var updater = Tests.P036_PelneNor.Ui.Get<ResponseStatusUpdater>(Context, "updater");
				var wait = new AutoResetEvent(false);
				typeof(ResponseStatusUpdater).GetMethod("OnTimer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(updater, new object[] { true, wait });
				wait.Set();
				Assert.Same(Statuses[0], processor.GetResponseAccount(old).Response.Status);
				Assert.Same(Statuses[2], processor.GetResponseAccount(fresh).Response.Status);
			}
		}

		[Fact]
		public void AChildAccountRespondsForItsParentAndARemovedAccountLeavesTheGroup() {
			using (HostApplication host = TestHost.Create(true)) {
				var parent = AddAccount(host, 31003, "station");
				var child = AddAccount(host, 31004, "pager");
				child.Parent = parent;
				var processor = host.GetEventProcessor<IResponseEventProcessor>("Response");
				processor.GetResponseAccount(child).Update(new Response(Statuses[1]));
				Assert.Same(processor.GetResponseAccount(parent), processor.GetResponseAccount(child));
				Assert.Same(Statuses[1], processor.GetResponseAccount(parent).Response.Status);

				host.AccessManager.Accounts.Remove(parent);
				Assert.DoesNotContain(processor.DefaultGroup, a => a.UserAccount == parent);
			}
		}

		[Fact]
		public async Task AConsoleCommandSetsAndReadsTheStatus() {
			using (HostApplication host = TestHost.Create(true)) {
				AddAccount(host, 31005, "crew");
				SetStatus(3, RESPONSE_STATUS_TYPE.Delayed, "Coming");
				await host.MainForm.RunCommand("S1770922821 S1770922838 crew 3 late");
				Assert.Equal("late", host.GetEventProcessor<IResponseEventProcessor>("Response").GetResponseAccount(
					host.AccessManager.Accounts.GetByLoginName<IAccountSettings>("crew")).Response.Message);
				await host.MainForm.RunCommand("S1770922821 S1770922885 crew");
				Assert.Contains("\"result\":\"Coming\"", host.MainForm.ConsoleOutput.Text);

				// an unknown login or a status value out of 0-100 is refused
				await host.MainForm.RunCommand("S1770922821 S1770922838 nobody 3");
				await host.MainForm.RunCommand("S1770922821 S1770922838 crew 101");
				Assert.Contains("S1770922741nobodyS1770922757", host.MainForm.ConsoleOutput.Text);
				Assert.Contains("Invalid argument '101'", host.MainForm.ConsoleOutput.Text);
			}
		}

		[Fact(Skip = "blocked: the responses' table (its column types, ResponseDbWriter StringTable 1770926026 ...) and the SQL that "
			+ "stores and loads them (1770926777, 1770926806, 1770925303 ...) are hidden texts, so no response reaches a database")]
		public void ResponsesAreLoggedToTheDatabaseAndLoadedAtStart() {
		}
	}
}
