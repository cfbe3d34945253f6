/// <summary>
/// Protocol of a port mapping.
/// </summary>
internal enum SessionOwner
{
    Tcp,
    Udp
}
