/// <summary>
/// Supplies a single IStateHolder through its one accessor method.
/// </summary>
internal interface IStateProvider {
    IStateHolder GetState();
}
