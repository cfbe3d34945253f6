#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

internal interface SequenceEnumerator<T0> : ICursor, IRefreshable
{
  /// <summary>
  /// Typed counterpart of ICursor.GetCurrent, returning T0 instead of object.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName] T0 GetCurrent();
}
