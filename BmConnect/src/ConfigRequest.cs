/// <summary>
/// Carries a port, a host and an arbitrary tag object as a Command through plain get and set
/// properties; ToString joins them as "Port: p, Host: h, Tag: t", with the tag formatted through
/// its own ToString.
/// </summary>
internal sealed class ConfigRequest : Command
{
    private int m_Port;
    private string m_Host;
    private object m_Tag;

    public int Port
    {
        get
        {
            return m_Port;
        }
        set
        {
            m_Port = value;
        }
    }

    public string Host
    {
        get
        {
            return m_Host;
        }
        set
        {
            m_Host = value;
        }
    }

    public object Tag
    {
        get
        {
            return m_Tag;
        }
        set
        {
            m_Tag = value;
        }
    }

    public override string ToString()
    {
        string[] parts = new string[6];
        parts[0] = "Port: ";
        parts[1] = Port.ToString();
        parts[2] = ", Host: ";
        parts[3] = Host;
        parts[4] = ", Tag: ";
        parts[5] = Tag.ToString();
        return string.Concat(parts);
    }
}
