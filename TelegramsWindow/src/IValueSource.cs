/// <summary>
/// Declares an untyped, resettable, availability-checked value contract, which IValueSource extends
/// with a typed getter.
/// </summary>
internal interface IResettableValue
{
    bool IsAvailable();

    object GetValue();

    void Reset();
}

internal interface IValueSource<T0> : IResettableValue, IRefreshable
{
    [System.Runtime.CompilerServices.SpecialName]
    T0 GetValue();
}
