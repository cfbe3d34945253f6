#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

/// <summary>
/// Untyped base of Sequence&lt;T0&gt;, which adds a typed GetEnumerator beside GetCursor.
/// </summary>
internal interface ISequence
{
  ICursor GetCursor();
}
