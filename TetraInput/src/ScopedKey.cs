/// <summary>
/// Stores a scope string that the constructor rejects when null, and reports a version made by
/// appending that scope to a prefix looked up from the string table.
/// </summary>
internal sealed class ScopedKey : OperationBase {
    public readonly string Scope;

    public ScopedKey(string scope) : base(false) {
        Scope = scope ?? throw new BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString2(444651901));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetName() {
        return StringTable.GetString2(444651851);
    }

    public override string GetVersion() {
        string prefix = StringTable.GetString2(444651691);
        // The scope is appended unchanged after the prefix, so an empty scope yields just the
        // prefix.
        return prefix + Scope;
    }
}
