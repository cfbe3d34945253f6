/// <summary>
/// Callback signature that gives handlers a sender and an IDeviceSession.
/// </summary>
internal delegate void DeviceSessionHandler(object sender, IDeviceSession session);
