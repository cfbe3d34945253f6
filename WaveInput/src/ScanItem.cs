using System;

#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

/// <summary>
/// Extends IDisposable, so each item must be disposed when its holder drops it.
/// </summary>
internal interface ScanItem : IDisposable
{
  bool IsCapturing();

  void SetCapturing(bool p0);

  bool TryStart();

  bool IsActive();

  void Pause();

  void Resume();
}
