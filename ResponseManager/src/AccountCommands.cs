/*
 * Console commands that read and set an account's response status. RegisterMethods adds two
 * handlers, both under the same first string-table argument, before the base registrations. Each
 * handler looks the account up by login name and throws a BosMonArgumentException when it is
 * unknown. It then goes through the plugin context's account manager to get or update that
 * account's response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Console;
using BosMon.Exceptions;
using BosMon.UserManagement;
using ResponseManager;

internal sealed class AccountCommands : ConsoleBase
{
	private PluginContext context;
	public AccountCommands(PluginContext pluginContext)
	{
		context = pluginContext ?? throw new BosMonArgumentNullException();
	}
	public override void RegisterMethods()
	{
		// Both entries share the first string-table argument, so the two commands are grouped
		// together.
		AddMethod(StringTable.GetString(1770922821), StringTable.GetString(1770922838), StringTable.GetString(1770922854), SetStatus);
		AddMethod(StringTable.GetString(1770922821), StringTable.GetString(1770922885), StringTable.GetString(1770922901), GetStatus);
		base.RegisterMethods();
	}
	private async Task<ConsoleResult> SetStatus(string[] args, CancellationToken cancellationToken)
	{
		// Expects a login name, a status number and an optional free text, so two or three
		// arguments.
		ConsoleBase.VerifyNumberOfArguments(args, 2, 3);
		// The status number is parsed with bounds 0 and 100 before any lookup, so a malformed
		// number fails before the account is checked.
		int statusValue = ConsoleBase.ParseIntArgument(args[1], 0, 100);
		IAccountSettings account;
		if (!AccessManager.GetInstance().Accounts.TryGetByLoginName(args[0], out account))
		{
			throw new BosMonArgumentException(StringTable.GetString(1770922741) + args[0] + StringTable.GetString(1770922757));
		}
		IResponseStatus status;
		// The number must match a key in the plugin's configured Statuses; being in range alone is
		// not enough.
		if (!ResponseManagementPlugin.GetInstance().Statuses.TryGetValue(statusValue, out status))
		{
			throw new BosMonArgumentException(StringTable.GetString(1770922782) + args[1] + StringTable.GetString(1770922784));
		}
		// The new response is stamped with the current UTC time in ticks. The text is null when
		// only two arguments were given.
		context.GetAccountManager().GetResponseAccount(account)
			.Update(new Response(status, DateTime.UtcNow.Ticks, (args.Length == 3) ? args[2] : null));
		return new ConsoleResultAsString(true, StringTable.GetString(1770922814));
	}
	private async Task<ConsoleResult> GetStatus(string[] args, CancellationToken cancellationToken)
	{
		// Takes exactly one argument, the login name.
		ConsoleBase.VerifyNumberOfArguments(args, 1);
		IAccountSettings account;
		if (!AccessManager.GetInstance().Accounts.TryGetByLoginName(args[0], out account))
		{
			throw new BosMonArgumentException(StringTable.GetString(1770922741) + args[0] + StringTable.GetString(1770922757));
		}
		IResponseAccount responseAccount = context.GetAccountManager().GetResponseAccount(account);
		// Returns the description of the status in the account's current response, not its number.
		return new ConsoleResultAsString(true, responseAccount.Response.Status.Description);
	}
}
