/*
 * Runs a Telegram bot as a monitored source. StartAsync fetches the bot's own user, reloads each
 * stored chat and starts polling, and every update is dispatched by type to the message,
 * callback-query or inline-query handler. Text messages either run a registered command or submit
 * a BackgroundJob through the task queue. Jobs report their state back through
 * responseEventHandler, which keeps jobs waiting for a reply under their chat id so later callback
 * queries reach them. Contact messages link a device account to the sender's Telegram id, and
 * group chats are saved as configuration sections and dropped when the bot leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BosMon;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.UserManagement;
using BosMon.Utils;

using Telegram.Bot;
using Telegram.Bot.Polling;

internal sealed class TelegramBotSource : MonitoredSource
{
	private Telegram.Bot.ITelegramBotClient telegramClient;
	/// <summary>
	/// Set true only after polling has started and cleared by StopBot, so repeated StartAsync or
	/// StopBot calls return at once.
	/// </summary>
	private bool isActive;

	private BotConfiguration m_configuration;

	private TaskQueue queue = new TaskQueue();

	/// <summary>
	/// Milliseconds timestamp of the last sweep of completed responses; it starts at 0, so the
	/// first callback query always sweeps.
	/// </summary>
	private long lastClearedOn;

	/// <summary>
	/// A new source is created by each StartAsync; its token reaches GetMe, chat loading and
	/// polling, and StopBot cancels it.
	/// </summary>
	private CancellationTokenSource cancellationTokenSource;

	/// <summary>
	/// Null until GetMe succeeds in StartAsync, and null again after StopBot.
	/// </summary>
	private Telegram.Bot.Types.User userProperty;

	/// <summary>
	/// Multicast delegate changed only through the lock-free add/remove methods below and invoked
	/// with ?. so an empty list is skipped.
	/// </summary>
	private StateChangedHandler _events;

	/// <summary>
	/// One handler per chat, keyed by the chat id as a string; a newer waiting handler for the same
	/// chat replaces the older one.
	/// </summary>
	private LockedObservableDictionary<string, IBotHandler> activeResponses = new LockedObservableDictionary<string, IBotHandler>();
	private LockedObservableList<IExpirable> accountActivationResponses = new LockedObservableList<IExpirable>();

	/// <summary>
	/// Chats the bot serves, keyed by Telegram chat id; negative ids are group chats.
	/// </summary>
	private ItemsById receivedCommunications = new ItemsById();

	private CommandRegistry CommandsStore = new CommandRegistry();
	private IAccessManager accessManager = AccessManager.GetInstance();

	public TelegramBotSource(BotConfiguration configuration)
		: base(Misc.CreateUID(),
			  ResourceStrings2.GetString(694532934),
			  ResourceStrings2.GetString(694532971),
			  SourceState.DISABLED,
			  true, true)
	{
		// A null configuration throws before any client or chat is built.
		this.m_configuration = configuration ?? throw new BosMonArgumentNullException();
		this.telegramClient = new Telegram.Bot.TelegramBotClient(new Telegram.Bot.TelegramBotClientOptions(configuration.GetLabel(), configuration.GetApiUrl()));

		this.OnStartRequested += this.onStartRequested;
		this.OnStopRequested += this.onStopRequested;

		// Needs m_configuration set above, since it reads the stored sections.
		this.initializeClients();

		CommandsStore.Register(new TimeReplyHandler());
		CommandsStore.Register(new SendMessageHandler());

		// One console command is registered for each loaded account-preference entry, after the
		// two built-in handlers.
		foreach (AccountPrefsConfiguration accessData in TelegramBotIntegration.GetInstance().Configuration.GetLoadedItems())
		{
			TelegramConsoleCommand command = new TelegramConsoleCommand(accessData.GetCommandName(), accessData.GetTemplate(), accessData.GetAccountTags());
			CommandsStore.Register(command);
		}
	}

	public Telegram.Bot.Types.User GetBotUser()
	{
		var _ = this;
		return _.userProperty;
	}

	protected void SetBotUser(Telegram.Bot.Types.User value)
	{
		this.userProperty = value;
	}

	/// <summary>
	/// Compare-exchange loop: read the current list, combine, and swap only if no other thread
	/// changed it meanwhile; otherwise retry with the newer list.
	/// </summary>
	public void AddStateChangedHandler(StateChangedHandler value)
	{
		StateChangedHandler handler = _events;
		StateChangedHandler privateEvents;
		do
		{
			privateEvents = handler;
			StateChangedHandler tmpEvents = (StateChangedHandler)Delegate.Combine(privateEvents, value);
			handler = System.Threading.Interlocked.CompareExchange(ref _events, tmpEvents, privateEvents);
		}
		while (handler != privateEvents);
	}

	/// <summary>
	/// Same retry loop as AddStateChangedHandler; removing a delegate that is not in the list
	/// leaves it unchanged.
	/// </summary>
	public void RemoveStateChangedHandler(StateChangedHandler value)
	{
		StateChangedHandler handler = _events;
		StateChangedHandler privateEvents;
		do
		{
			privateEvents = handler;
			StateChangedHandler tmpEvents = (StateChangedHandler)Delegate.Remove(privateEvents, value);
			handler = System.Threading.Interlocked.CompareExchange(ref _events, tmpEvents, privateEvents);
		}
		while (handler != privateEvents);
	}

	private void onStopRequested(object sender, EventArgs e) => this.StopBot();

	/// <summary>
	/// StartAsync rethrows after reporting the error, and in an async void handler that exception
	/// would go unobserved, so it is logged here.
	/// </summary>
	private async void onStartRequested(object sender, EventArgs e)
	{
		try
		{
			await this.StartAsync();
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ex.Message, ex);
		}
	}

	/// <summary>
	/// Inline queries are accepted and ignored.
	/// </summary>
	private async Task handle_InlineQuery(Telegram.Bot.ITelegramBotClient sender, Telegram.Bot.Types.InlineQuery query)
	{
		await Task.CompletedTask;
	}

	public bool IsEnabledInConfig()
	{
		var _ = this;
		return _.m_configuration.IsEnabled();
	}

	/// <summary>
	/// Updates both the stored setting and the base-class flag, so the two stay in step.
	/// </summary>
	public void SetEnabledInConfig(bool value)
	{
		m_configuration.SetEnabled(value);
		this.IsSourceEnabled = value;
	}

	/// <summary>
	/// Возвращает служебный объект клиента Telegram API.
	/// </summary>
	public Telegram.Bot.ITelegramBotClient GetBotClient()
	{
		var _ = this;
		return _.telegramClient;
	}

	/// <summary>
	/// Returns the same collection the class changes, so callers see chats added or removed later.
	/// </summary>
	public IReadOnlyDictionary<long, ChatContext> GetChatSessions()
	{
		var _ = this;
		return _.receivedCommunications;
	}

	public async Task SubmitRequestAsync(BackgroundJob request, CancellationToken cancellationToken)
	{
		// The handler is attached before the job is queued, so no state change raised while it
		// runs is missed.
		request.AddStateChangedHandler(this.responseEventHandler);
		await this.queue.Enqueue<Func<CancellationToken, Task<CommandResult>>, CancellationToken>(this.handleEvent, request.ExecuteAsync, cancellationToken);
	}

	/// <summary>
	/// ToList takes a snapshot first, so entries are removed without changing the dictionary while
	/// it is enumerated.
	/// </summary>
	private void removeUnusedResponses()
	{
		this.activeResponses.Where(_response => _response.Value.IsCompleted())
			.ToList()
			.ForEach(_notNheeded => this.activeResponses.Remove(_notNheeded.Key));
	}

	private async Task handleEvent(Func<CancellationToken, Task<CommandResult>> action, CancellationToken cancellationToken)
	{
		try
		{
			// The result is not used here; jobs report their outcome through responseEventHandler.
			CommandResult response = await action.Invoke(cancellationToken).ConfigureAwait(false);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694533104), ex);
		}
	}

	private void responseEventHandler(object sender, ResponseEventArgs e)
	{
		try
		{
			switch (e.Response)
			{
				case CommandResult.InProgress:
					break;

				// The sender stays subscribed, so later state changes of this job still arrive
				// here.
				case CommandResult.WaitingForUserReply:

					// Removing before adding replaces any earlier handler that waits in the same
					// chat.
					IBotHandler _response = (IBotHandler)sender;
					long chatId = _response.GetChatId();
					string _responseUID = chatId.ToString();
					this.activeResponses.Remove(_responseUID);
					this.activeResponses.Add(_responseUID, _response);
					break;

				// Deferred sessions are kept in accountActivationResponses and no longer tracked
				// through this handler.
				case CommandResult.Deferred:

					this.accountActivationResponses.Add(e.Session);
					e.Session.RemoveStateChangedHandler(this.responseEventHandler);
					break;

				case CommandResult.Aborted:

					e.Session.RemoveStateChangedHandler(this.responseEventHandler);
					break;

				default:

					e.Session.RemoveStateChangedHandler(this.responseEventHandler);
					break;
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694532964), ex);
		}
	}

	/// <summary>
	/// Completed responses are swept at most once a minute: if the last sweep was at 1,000,000 ms,
	/// a query at 1,050,000 skips it and one at 1,060,001 sweeps.
	/// </summary>
	private async Task handle_CallbackQuery(Telegram.Bot.ITelegramBotClient sender, Telegram.Bot.Types.CallbackQuery query)
	{
		try
		{
			var time = DateTime.Now;
			// Ticks divided by ticks per millisecond gives local time in milliseconds since year
			// 1.
			var nowTs = time.Ticks / TimeSpan.TicksPerMillisecond;
			if (lastClearedOn < nowTs - 60000 /* ms */)
			{
				this.removeUnusedResponses();
				lastClearedOn = nowTs;
			}

			long chatId = query.Message.Chat.Id;		// channel may be private, supergroup etc.
			// Uses the same string key that responseEventHandler stores for WaitingForUserReply.
			var key = chatId.ToString();
			IBotHandler response;

			if (this.activeResponses.TryGetValue(key, out response))
			{
				await response.HandleCallbackAsync(query, CancellationToken.None).ConfigureAwait(false);
				// A handler that finished with this query is dropped at once rather than waiting
				// for the next sweep.
				if (response.IsCompleted()) this.activeResponses.Remove(key);
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694533062), ex);
		}
	}

	/// <summary>
	/// A stored number matches in three forms: exactly; with a leading '0' where the phone number
	/// after its first two characters equals the rest, e.g. stored "0555" matches "12555"; or with
	/// a leading '+' followed by the phone number.
	/// </summary>
	private IDeviceAccountSettings getAccountOn(string phoneNumber, int address) => this.accessManager.Accounts.GetByAddress<IDeviceAccountSettings>(address, (string q) => {
		string query = q;
		if (query == phoneNumber) return true;
		if ((query.Length > 0) && (query[0] == '0') && (phoneNumber.Length > 2) && (phoneNumber.Substring(2) == q.Substring(1))) return true;
		if ((q.Length > 0) && (q[0] == '+') && (phoneNumber == q.Substring(1))) return true;
		return false;
	});

	/// <summary>
	/// Looks for the account whose AccountActivity extension holds this Telegram id;
	/// TryFindAccountByChatId treats a null result as not found.
	/// </summary>
	public IDeviceAccountSettings FindAccountByChatId(long telegram_id) => accessManager.Accounts.GetByExtension<IDeviceAccountSettings, AccountActivity>(ResourceStrings2.GetString(694523756), (a, telg) => telg.AccountId() == telegram_id);

	public bool TryFindAccountByChatId(long telegram_id, out IDeviceAccountSettings account)
	{
		account = accessManager.Accounts.GetByExtension<IDeviceAccountSettings, AccountActivity>(ResourceStrings2.GetString(694523756), (a, telg) => telg.AccountId() == telegram_id);
		return account != null;
	}

	private async Task activate_passenger(Telegram.Bot.Types.Message currentMessage, CancellationToken cancellationToken)
	{
		string client_id = currentMessage.Contact.PhoneNumber;
		long user_id = currentMessage.From.Id;
		long? contact_id = currentMessage.Contact.UserId;

		// Only a contact that belongs to the sender is accepted; contact_id is nullable, so a
		// contact with no user id also fails this test.
		if (contact_id != user_id)
		{
			await this.telegramClient.SendMessage(user_id, ResourceStrings2.GetString(694532713), cancellationToken: default(CancellationToken)).ConfigureAwait(false);
			return;
		}

		// The second argument is the configured interval value, passed as the address to search
		// under.
		IDeviceAccountSettings account = this.getAccountOn(client_id, m_configuration.GetInterval());

		if (account == null)
		{
			await this.telegramClient.SendMessage(user_id,
				ResourceStrings.GetLocalizedString8(), cancellationToken: default(CancellationToken)).ConfigureAwait(false);
		}
		else
		{
			// A Telegram user is bound to at most one account: the link is written only if this
			// user has none yet.
			IDeviceAccountSettings existing = this.FindAccountByChatId(user_id);
			if (existing == null)
			{
				// => привязать к вновь активированному
				account.Extensions[ResourceStrings2.GetString(694523756)] = new AccountActivity(user_id);
				await this.telegramClient.SendMessage(user_id,
					ResourceStrings.GetLocalizedString2(), cancellationToken: default(CancellationToken)).ConfigureAwait(false);
			}
			else
			{
				if // => Другой аккаунт ранее был активирован на другом устройстве
					(existing != account)
					await this.telegramClient.SendMessage(user_id,
						ResourceStrings.GetLocalizedString1(), cancellationToken: default(CancellationToken)).ConfigureAwait(false);
				else // => На этом телефоне активирован этот же аккаунт
					await this.telegramClient.SendMessage(user_id,
						ResourceStrings.GetLocalizedString7(), cancellationToken: default(CancellationToken)).ConfigureAwait(false);
			}
		}
	}

	/// <summary>
	/// With no account, commands and private messages get a contact request; a known user's private
	/// non-command gets the default job; group non-commands are ignored; all other commands run.
	/// </summary>
	private async Task handleTextMessage(Telegram.Bot.Types.Message message, CancellationToken cancellationToken)
	{
		long userId = message.From.Id;
		// Telegram gives group and supergroup chats negative ids.
		bool isGroup = message.Chat.Id < 0;
		CommandHandler command = this.CommandsStore.FindByPrefix(message.Text);
		bool isCommand = command != null;

		IDeviceAccountSettings account = this.FindAccountByChatId(message.From.Id);

		if (account == null && (isCommand || !isGroup))
		{
			ContactRequestCommand request = new ContactRequestCommand(this, userId, DateTime.MaxValue);
			request.MessageText = ResourceStrings.GetLocalizedString8() + ResourceStrings2.GetString(694522983) + ResourceStrings.GetLocalizedString3();
			await this.SubmitRequestAsync(request, cancellationToken).ConfigureAwait(false);
			return;
		}

		if (!isGroup && !isCommand)
		{
			await this.SubmitRequestAsync(new DefaultConfigSection(this, userId, DateTime.MaxValue), cancellationToken).ConfigureAwait(false);
			return;
		}

		if (command == null) return;

		await command.HandleAsync(this, account, message, cancellationToken).ConfigureAwait(false);
	}

	private ChatContext addCommunication(long telegramChatId)
	{
		// Each new chat gets a fresh configuration section, so it is restored by initializeClients
		// on the next construction.
		ChatContext chat = new ChatContext(this, m_configuration.AddSection());
		chat.SetChatId(telegramChatId);
		this.receivedCommunications.Add(telegramChatId, chat);
		return chat;
	}

	private void initializeClients()
	{
		foreach (StateSection section in m_configuration.GetSections())
		{
			ChatContext chat = new ChatContext(this, section);
			// If two stored sections share a chat id, the first one wins.
			if (this.receivedCommunications.ContainsKey(chat.GetChatId())) continue;
			this.receivedCommunications.Add(chat.GetChatId(), chat);
		}
	}

	private void closeReceiver(in ChatContext receiver)
	{
		// Removes the chat from both the saved configuration and the live dictionary, so it is not
		// reloaded later.
		this.m_configuration.RemoveSection(receiver.GetChatTarget());
		this.receivedCommunications.Remove(receiver.GetChatId());
	}

	private async Task createCommunication(Telegram.Bot.Types.Message message, CancellationToken cancellationToken)
	{
		ChatContext chat = this.addCommunication(message.Chat.Id);
		await chat.LoadChatInfoAsync(cancellationToken).ConfigureAwait(false);
		// Uses the bot user set in StartAsync, which is in place before polling delivers any
		// update.
		BosMon.Instance.Host.AddMessage(BosMon.Utils.MessageType.INFO, string.Concat(new string[] {
			ResourceStrings2.GetString(694532625), this.GetBotUser().Username,
			ResourceStrings2.GetString(694532644), chat.GetChatTitle(),
			ResourceStrings2.GetString(694532678) }));
	}

	private async Task communicationStop(Telegram.Bot.Types.Message message, CancellationToken cancellationToken)
	{
		long chatId = message.Chat.Id;
		ChatContext chat;
		// A chat that was never registered is ignored.
		if (this.receivedCommunications.TryGetValue(chatId, out chat))
		{
			BosMon.Instance.Host.AddMessage(BosMon.Utils.MessageType.INFO,
				ResourceStrings2.GetString(694532625) + this.GetBotUser().Username + ResourceStrings2.GetString(694533015) + chat.GetChatTitle() + ResourceStrings2.GetString(694533040));
			this.closeReceiver(chat);
		}
	}

	private async Task handle_Message(Telegram.Bot.ITelegramBotClient client, Telegram.Bot.Types.Message message)
	{
		try
		{
			CancellationToken cancellationToken = CancellationToken.None;

			if (message != null)
			{
				// Registration comes before the type dispatch, so a group's first message of any
				// type adds the chat.
				if ((message.Chat.Id < 0) && !this.receivedCommunications.ContainsId(message.Chat.Id))
					await this.createCommunication(message, cancellationToken).ConfigureAwait(false);

				// Contact, text and left-member messages are handled; other message types are
				// ignored.
				if (message.Type == Telegram.Bot.Types.Enums.MessageType.Contact)
					await activate_passenger(message, cancellationToken).ConfigureAwait(false);
				else
					if (message.Type == Telegram.Bot.Types.Enums.MessageType.Text)
						await handleTextMessage(message, cancellationToken).ConfigureAwait(false);
					else
						if (message.Type == Telegram.Bot.Types.Enums.MessageType.LeftChatMember) // bot was excluded from a group/channel
						if (message.LeftChatMember.Id == this.telegramClient.BotId) await this.communicationStop(message, cancellationToken).ConfigureAwait(false);
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694533096), ex);
		}
	}

	/// <summary>
	/// Order matters: Starting event, ENABLED, new token, bot user, chat reload, polling, then
	/// Connected and ACTIVE; on failure the Error event fires, the state returns to DISABLED and
	/// the exception is rethrown with isActive still false, so the start can be retried.
	/// </summary>
	public async Task StartAsync()
	{
		if (this.isActive) return;

		try
		{
			_events?.Invoke(this, TelegramBot.TELEGRAMBOT_STATE.Starting, String.Empty);

			this.SourceState = SourceState.ENABLED;
			this.cancellationTokenSource = new CancellationTokenSource();
			CancellationToken cancellationToken = this.cancellationTokenSource.Token;

			this.SetBotUser(await this.telegramClient.GetMe(cancellationToken).ConfigureAwait(false));

			List<ChatContext> failedReceivers = new List<ChatContext>();
			// ToArray snapshots the chats, and failed ones are closed only after the loop.
			foreach (ChatContext receiver in this.receivedCommunications.Values.ToArray())
			{
				try { await receiver.LoadChatInfoAsync(cancellationToken).ConfigureAwait(false); }
				catch (Exception ex)
				{
					BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694526882), ex);
					BosMon.Instance.Host.AddMessage(BosMon.Utils.MessageType.WARN, string.Format(ResourceStrings2.GetString(694532877), receiver.GetChatId()));
					failedReceivers.Add(receiver);
				}
			}
			failedReceivers.ForEach(_receiver => this.closeReceiver(_receiver));

			// An empty AllowedUpdates asks for the API's default update types, and
			// DropPendingUpdates discards updates queued while the bot was offline.
			this.telegramClient.StartReceiving(
				this.HandleUpdateAsync,
				this.handleUpdatesExceptionAsync,
				new ReceiverOptions()
				{
					AllowedUpdates = Array.Empty<Telegram.Bot.Types.Enums.UpdateType>(),
					DropPendingUpdates = true
				},
				cancellationToken);

			_events?.Invoke(this, TelegramBot.TELEGRAMBOT_STATE.Connected, String.Empty);
			this.SourceState = SourceState.ACTIVE;
			this.isActive = true;
		}
		catch (Exception any)
		{
			_events?.Invoke(this, TelegramBot.TELEGRAMBOT_STATE.Error, any.Message);
			this.SourceState = SourceState.DISABLED;
			throw;
		}
	}

	/// <summary>
	/// Also used by HandleUpdateAsync for handler errors; if the token is cancelled during the
	/// pause, Task.Delay throws TaskCanceledException.
	/// </summary>
	private async Task handleUpdatesExceptionAsync(Telegram.Bot.ITelegramBotClient client, Exception e, CancellationToken cancellationToken)
	{
		BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), e.Message, e);
		// The receiver polls again at once after a failed request: a pause keeps a lost
		// connection from filling the log.
		if (e is Telegram.Bot.Exceptions.RequestException)
			await Task.Delay(TimeSpan.FromSeconds(2), cancellationToken).ConfigureAwait(false);
	}

	/// <summary>
	/// Each handler logs its own errors; the outer catch sends anything else through the same
	/// logging and pause, and other update types return without action.
	/// </summary>
	public async Task HandleUpdateAsync(Telegram.Bot.ITelegramBotClient sender, Telegram.Bot.Types.Update update, CancellationToken cancellationToken)
	{
		try
		{
			switch (update.Type)
			{
				case Telegram.Bot.Types.Enums.UpdateType.Message:
					await handle_Message(sender, update.Message);
					break;

				case Telegram.Bot.Types.Enums.UpdateType.CallbackQuery:
					await handle_CallbackQuery(sender, update.CallbackQuery);
					break;

				case Telegram.Bot.Types.Enums.UpdateType.InlineQuery:
					await handle_InlineQuery(sender, update.InlineQuery);
					break;

				default:
					return;
			}
		}
		catch (Exception e) { await this.handleUpdatesExceptionAsync(sender, e, cancellationToken); }
	}

	/// <summary>
	/// Deactivate the bot.
	/// </summary>
	public void StopBot()
	{
		// Stopping an inactive bot does nothing, so StopBot may be called twice.
		if (!this.isActive) return;

		this.SetBotUser(null);

		try
		{
			// Cancelling ends polling and any work awaiting this token; Cancel can throw if a
			// registered callback throws, so it is logged rather than stopping the shutdown.
			this.cancellationTokenSource?.Cancel();
			this.cancellationTokenSource?.Dispose();
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694526920), ex);
		}

		_events?.Invoke(this, TelegramBot.TELEGRAMBOT_STATE.Disconnected, String.Empty);
		SourceState = SourceState.DISABLED;
		this.isActive = false;
	}
}
