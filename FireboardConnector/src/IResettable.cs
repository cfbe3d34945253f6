/// <summary>
/// Contract for objects that can return to their initial state.
/// </summary>
internal interface IResettable {
    void Reset();
}
