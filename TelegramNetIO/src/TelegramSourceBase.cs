using System;
using BosMon.Collections;
using BosMon.Data;
using TelegramNetIO.InChannel;

/// <summary>
/// Base of the part's telegram inputs: a source on the host's source list and a monitored source,
/// bound to the bridge. Telegrams go to the item handlers (<see cref="telegramHandler"/>),
/// channel states to the status handlers; the host's start/stop opens and closes the input.
/// </summary>
internal abstract class TelegramSourceBase : ITelegramSource, IMonitoredSource
{
	private readonly TelegramBridge bridge;
	private InChannelState channelState;
	private DateTime stateModifiedUtc = DateTime.UtcNow;

	/// <summary>Receivers of the input's telegrams.</summary>
	protected EventHandler<TelegramEventArgs2> telegramHandler;

	private EventHandler<InChannelStateEventArgs> statusChangedHandler;

	public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

	protected TelegramSourceBase(TelegramBridge bridge)
	{
		this.bridge = bridge ?? throw new BosMon.Exceptions.BosMonArgumentNullException();
	}

	public TelegramBridge GetBridge() => bridge;

	public abstract int Id { get; }
	public abstract string Description { get; }
	public abstract string SourceDescription { get; }
	public abstract ITelegramInputProvider Provider { get; }
	public abstract string MonitoredSourceName { get; }
	public abstract string MonitoredSourceGroupName { get; }
	public abstract int MonitoredSourceId { get; }

	public abstract void Open();
	public abstract void Close();

	public virtual bool GetEnabled() => true;

	protected virtual void SetEnabled(bool value) { }

	public virtual void AddItemChangedHandler(EventHandler<TelegramEventArgs2> handler) => telegramHandler += handler;

	public virtual void RemoveItemChangedHandler(EventHandler<TelegramEventArgs2> handler) => telegramHandler -= handler;

	public void AddStatusChangedHandler(EventHandler<InChannelStateEventArgs> handler) => statusChangedHandler += handler;

	public void RemoveStatusChangedHandler(EventHandler<InChannelStateEventArgs> handler) => statusChangedHandler -= handler;

	/// <summary>
	/// The bridge pauses each module it adds and resumes it when it lets it go; a paused input stays open and holds
	/// nothing back, so neither changes it.
	/// </summary>
	public void Pause() { }

	public void Resume() { }

	public InChannelState GetChannelState() => channelState;

	protected void SetChannelState(InChannelState state)
	{
		channelState = state;
		stateModifiedUtc = DateTime.UtcNow;
	}

	protected void RaiseChannelStateChanged(object sender, InChannelState state) => RaiseChannelStateChanged(sender, state, null);

	protected void RaiseChannelStateChanged(object sender, InChannelState state, string detail)
	{
		SetChannelState(state);
		statusChangedHandler?.Invoke(sender, new InChannelStateEventArgs(state, detail));
		ObservableItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<IObservableItem>(this));
	}

	public DateTime StateModifiedUtc => stateModifiedUtc;

	public SourceState SourceState
	{
		get
		{
			switch (channelState)
			{
				case InChannelState.Connected: return SourceState.Running;
				case InChannelState.Connecting:
				case InChannelState.Reconnecting: return SourceState.Starting;
				default: return SourceState.Stopped;
			}
		}
	}

	public bool IsSourceEnabled => GetEnabled();

	public bool IsSourceControllable => true;

	public void SourceStart()
	{
		SetEnabled(true);
		bridge.AttachModule((IConnectionController)this);
	}

	public void SourceStop()
	{
		SetEnabled(false);
		Close();
	}
}
