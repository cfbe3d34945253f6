/// <summary>
/// Contract for a stateful item exposing activity, an untyped value, and refresh.
/// </summary>
internal interface IStateHolder {
    bool IsActive();
    object GetValue();
    void Refresh();
}
