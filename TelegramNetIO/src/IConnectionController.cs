/// <summary>
/// Controls a connection and its notifications; configuration is read through GetConfiguration.
/// </summary>
internal interface IConnectionController
{
    void Open();
    void Close();
    /// <summary>
    /// Each Add has a matching Remove; unsubscribe with the same handler instance to detach it.
    /// </summary>
    void AddItemChangedHandler(global::System.EventHandler<global::TelegramEventArgs2> handler);
    void RemoveItemChangedHandler(global::System.EventHandler<global::TelegramEventArgs2> handler);
    void AddStatusChangedHandler(global::System.EventHandler<global::InChannelStateEventArgs> handler);
    void RemoveStatusChangedHandler(global::System.EventHandler<global::InChannelStateEventArgs> handler);
    /// <summary>
    /// Pause and Resume are separate from Open and Close, so a paused connection is still open.
    /// </summary>
    void Pause();
    void Resume();
    global::ConfigItem GetConfiguration();
}
