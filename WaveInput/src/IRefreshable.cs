#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

internal interface IRefreshable
{
  /// <summary>
  /// SequenceEnumerator extends this, so every typed enumerator must also support Refresh.
  /// </summary>
  void Refresh();
}
