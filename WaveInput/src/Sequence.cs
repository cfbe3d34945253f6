#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

internal interface Sequence<T0> : ISequence
{
  /// <summary>
  /// Typed form of GetCursor from ISequence; implementers supply both.
  /// </summary>
  SequenceEnumerator<T0> GetEnumerator();
}
