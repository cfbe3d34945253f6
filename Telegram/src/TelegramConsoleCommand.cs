/*
 * Runs a host console method in response to a Telegram command. HandleAsync first checks that the
 * account shares a tag with the command's allowed tags, then drops the command name from the
 * message, keeps the remaining word tokens, substitutes them into the stored template, and splits
 * the result into device, method and arguments. The console handler's result, or the message of
 * any exception it throws, is sent back to the same chat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using BosMon.UserManagement;
using BosMon.Utils;
using Telegram.Bot;
using Telegram.Bot.Types;

internal sealed class TelegramConsoleCommand : CommandHandler
{
	/// <summary>
	/// Keeps only runs of ASCII letters, digits and underscores, so punctuation and quotes are
	/// dropped: "dev1 run" yields "dev1", "run".
	/// </summary>
	private static Regex NameFilter = new Regex(@"([a-zA-Z0-9_]+)");

	/// <summary>
	/// Command name; HandleAsync cuts exactly this many characters from the front of the message
	/// text, so the text is expected to start with it.
	/// </summary>
	private string _strPattern;

	/// <summary>
	/// Template whose variables are filled from the message tokens; after filling, its first two
	/// word tokens must be the device and the method.
	/// </summary>
	private string _forwardMessage;

	/// <summary>
	/// Null or empty means any account may use the command.
	/// </summary>
	private AccountTag[] _tagsAvailable;

	public TelegramConsoleCommand(string name, string iForwardMessage, AccountTag[] iTags) : base(name)
	{
		SetStrPattern(name);
		SetForwardMessage(iForwardMessage);
		SetTags(iTags);
	}

	public string GetCommandName()
	{
		return _strPattern;
	}

	private void SetStrPattern(string att)
	{
		_strPattern = att;
	}

	public string GetTemplate()
	{
		return _forwardMessage;
	}

	private void SetForwardMessage(string att)
	{
		_forwardMessage = att;
	}

	public AccountTag[] GetAccountTags()
	{
		return _tagsAvailable;
	}

	private void SetTags(AccountTag[] att)
	{
		_tagsAvailable = att;
	}

	private void ParseMessage(string messageText, out string deviceWidth, out string method, out string[] args)
	{
		// Tokens come from NameFilter, so "dev1 run 5" gives device "dev1", method "run" and
		// arguments ["5"]; fewer than two tokens throws, and HandleAsync does not catch it.
		string[] array = MessageWithoutBotCommand(messageText).ToArray();
		if (array.Length < 2)
		{
			throw new BosMonArgumentException("–°–æ–æ–±—â–µ–Ω–∏–µ –Ω–µ —Å–æ–¥–µ—Ä–∂–∏—Ç –∫–æ–º–∞–Ω–¥—É, –ø–æ—Ç–æ–º—É –ø—Ä–∏–¥–µ—Ç—Å—è –ø–ª–æ—Ö–æ");
		}
		deviceWidth = array[0];
		method = array[1];
		args = array.Skip(2).ToArray();
	}

	private static IEnumerable<string> MessageWithoutBotCommand(string message)
	{
		foreach (Match match in NameFilter.Matches(message))
		{
			if (match.Groups[1].Success)
			{
				yield return match.Groups[1].Value;
			}
			else
			{
				yield return match.Value;
			}
		}
	}

	private void GetDeviceWidth(string originalDevicePath, string commandWithoutDeviceName, string messageText, IDeviceAccountSettings deviceInfo, out string device, out string method, out string[] args)
	{
		string messageTail = messageText.Substring(originalDevicePath.Length);
		Regex queryFilter = new Regex("(\"([^\"]*?)\"|[^\"\\s]+)");
		string[] deviceNameFilterMatches = queryFilter.Matches(messageTail).Cast<Match>().Select(m => m.Groups[2].Value).ToArray();
		string variablesReplaced = ReplaceVariablesInString(commandWithoutDeviceName, deviceNameFilterMatches, deviceInfo);
		List<string> variablesListMatches = queryFilter.Matches(variablesReplaced).Cast<Match>().Select(m => m.Groups[2].Value).ToList();
		device = variablesListMatches[0];
		method = variablesListMatches[1];

		variablesListMatches.RemoveRange(0, 2);
		args = variablesListMatches.ToArray();
	}

	private string ReplaceVariablesInString(string value, string[] args, IAccountSettings accountInfo)
	{
		// {{ –∞—Ä–≥—É–º–µ–Ω—Ç, —Ç.–µ. —Ç–æ, —á—Ç–æ –∑–∞–º–µ–Ω—è–µ—Ç—Å—è –≤ —Å—Ç—Ä–æ–∫–µ –≤ –∑–∞–≤–∏—Å–∏–º–æ—Å—Ç–∏ –æ—Ç –≤—Ö–æ–¥—è—â–µ–≥–æ —Å–æ–æ–±—â–µ–Ω–∏—è }}
		return new ArgumentVariables(args, accountInfo).ReplaceVariables(value);
	}

	private List<string> ReplaceVariablesInArgsListString(string[] value, string[] args, IDeviceAccountSettings accountInfo, Message message)
	{
		var response = new ArgumentVariables(args, accountInfo);
		var fix = new List<string>(value.Length);
		foreach (var arg in value)
			fix.Add(response.ReplaceVariables(arg));

		return fix;
	}

	public override async Task<CacheItem> HandleAsync(TelegramBotSource context, IDeviceAccountSettings deviceInfo, Message message, CancellationToken cancellationToken)
	{
		if (GetAccountTags() != null && GetAccountTags().Length > 0 && !ArrayEx.Intersect(GetAccountTags(), deviceInfo.Tags))
		{
			SetDefaultResponse();
			await context.GetBotClient().SendMessage(
				message.Chat.Id, @"
-- ‚ùå –£ –≤–∞—Å –Ω–µ—Ç –ø—Ä–∞–≤ –¥–ª—è –¥–æ—Å—Ç—É–ø–∞ –∫ –∫–æ–º–∞–Ω–¥–µ
", cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			return null;
		}
		// Example: with command name "/run" and text "/run 5 x", the remaining " 5 x" yields the
		// tokens "5" and "x" for the template.
		string[] args = MessageWithoutBotCommand(message.Text.Substring(GetCommandName().Length)).ToArray();
		string commandWithoutDeviceName = ReplaceVariablesInString(GetTemplate(), args, deviceInfo);
		ParseMessage(commandWithoutDeviceName, out var device, out var method, out var arguments);
		string result;
		// Failures while executing are caught here and their message is sent as the reply instead
		// of a result.
		try
		{
			var consoleResponse = await BosMon.Instance.Host.GetConsoleHandler()
				.ExecuteMethodAsync(device, method, arguments, cancellationToken);
			result = consoleResponse.ToString();
		} catch (Exception ex)
		{
			result = ex.Message;
		}
		await context.GetBotClient().SendMessage(
			message.Chat.Id, result, cancellationToken: cancellationToken).ConfigureAwait(false);
		// Both the denied and the executed paths reply directly and return null rather than a
		// cache item.
		return null;
	}
}
