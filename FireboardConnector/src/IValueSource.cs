/*
 * Resettable state holder whose GetValue hides the untyped one, returning T0 instead.
 */
using System.Runtime.CompilerServices;

internal interface IValueSource<T0> : IStateHolder, IResettable {
    [SpecialName]
    new T0 GetValue();
}
