/// <summary>
/// Receives the status lines of a relay session (connection id 0 for the session itself).
/// </summary>
internal delegate void ChallengeCallback(DeviceSessionManager connection, uint type, string status);
