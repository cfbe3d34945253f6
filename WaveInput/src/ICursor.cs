#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

/// <summary>
/// Forward cursor that can be rewound to its start and walked again.
/// </summary>
internal interface ICursor
{
  bool Advance();

  object GetCurrent();

  void Rewind();
}
