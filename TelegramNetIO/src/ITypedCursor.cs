/// <summary>
/// Typed cursor that is also IReleasable; its typed Current hides the object-returning one.
/// </summary>
internal interface ITypedCursor<T0> : global::ISequenceCursor, global::IReleasable
{
    [global::System.Runtime.CompilerServices.SpecialName]
    new T0 Current();
}
