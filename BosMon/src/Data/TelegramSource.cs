using BosMon.Exceptions;
using BosMon.Collections;

namespace BosMon.Data
{
  /// <summary>
  /// Setters do not call OnModified, so derived classes must raise it after changing state.
  /// </summary>
  public class TelegramSource : ITelegramSource, IObservableItem
  {
    /// <summary>
    /// Unique identifier of telegram source.
    /// </summary>
    private int m_id;

    /// <summary>
    /// Enables or disables the telegram source.
    /// </summary>
    private bool m_enabled;

    /// <summary>
    /// Name of telegram source.
    /// </summary>
    private string m_sourceName;

    /// <summary>
    /// The current provider instance.
    /// </summary>
    private ITelegramInputProvider m_inputProvider;

    /// <summary>
    /// A new source always starts stopped; only derived classes can change the state.
    /// </summary>
    private SourceState m_sourceState = SourceState.Stopped;

    /// <summary>
    /// Creates a new telegram source object.
    /// </summary>
    public TelegramSource( int id, string description, ITelegramInputProvider provider )
    {
      // Only the description is checked; a null provider is accepted and returned as is by
      // Provider.
      if ( description == null )
        throw new BosMonArgumentNullException();

      m_id = id;
      m_sourceName = description;
      m_inputProvider = provider;
    }

    public ITelegramInputProvider Provider { get { return m_inputProvider; } }

    /// <summary>
    /// Returns the ID of telegram source.
    /// </summary>
    public int Id { get { return m_id; } }

    public string SourceDescription { get { return m_sourceName; } }

    /// <summary>
    /// Marks the source running; derived classes start their input first.
    /// </summary>
    public virtual void SourceStart()
    {
      SourceState = SourceState.Running;
      OnModified();
    }

    public virtual void SourceStop()
    {
      SourceState = SourceState.Stopped;
      OnModified();
    }

    /// <summary>
    /// Derived classes may override how enabled is reported, but only they can set it.
    /// </summary>
    public virtual bool IsSourceEnabled
    {
      get { return m_enabled; }
      protected set { m_enabled = value; }
    }

    public SourceState SourceState
    {
      get { return m_sourceState; }
      protected set { m_sourceState = value; }
    }

    #region IObservableItem members

    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

    /// <summary>
    /// Notifies all observers of this object (e.g. lists) about changes.
    /// </summary>
    protected virtual void OnModified()
    {
      // Copying the event to a local first means an observer unsubscribing on another thread
      // between the null check and the call cannot cause a null invocation.
      ItemModifiedEventHandler<IObservableItem> onModifiedEvents = ObservableItemModifiedEvent;
      if ( onModifiedEvents != null )
        onModifiedEvents( this, new ItemModifiedEventArgs<IObservableItem>( this ) );
    }

    #endregion
  }
}
