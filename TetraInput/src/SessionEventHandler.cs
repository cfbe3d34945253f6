/// <summary>
/// Callback signature that gives handlers a sender and the IDeviceRequest concerned.
/// </summary>
internal delegate void SessionEventHandler(object sender, IDeviceRequest request);
