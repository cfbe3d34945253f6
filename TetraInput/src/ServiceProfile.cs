/// <summary>
/// Whom the terminal routes a service to (sent as its number by <see cref="CallStatusText"/>).
/// </summary>
internal enum ServiceProfile
{
    Radio = 0,
    Terminal = 1,
    Both = 2
}

/// <summary>
/// The service a <see cref="CallStatusText"/> routing applies to (sent as its number).
/// </summary>
internal enum ServiceLayer
{
    CommunicationManagement = 0,
    MobilityManagement = 1,
    Sds = 2,
    GroupManagement = 3
}
