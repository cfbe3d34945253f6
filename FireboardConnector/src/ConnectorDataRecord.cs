using BosMon.Data.Serialization;

/// <summary>
/// The call data of an alarm sent to the operations board: the call's text fields, its coordinates and its count.
/// </summary>
internal sealed class ConnectorDataRecord : IBosMonSerializable
{
    private string m_text2;
    private string m_text3;
    private string m_text4;
    private string m_text10;
    private StoredSettings m_details;
    private CounterData m_record;

    public void SetText2(string value) { m_text2 = value; }
    public void SetText3(string value) { m_text3 = value; }
    public void SetText4(string value) { m_text4 = value; }
    public void SetText10(string value) { m_text10 = value; }
    public void SetDetails(StoredSettings value) { m_details = value; }
    public void SetRecord(CounterData value) { m_record = value; }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
        writer.Begin();
        writer.Write("Text2", m_text2);
        writer.Write("Text3", m_text3);
        writer.Write("Text4", m_text4);
        writer.Write("Text10", m_text10);
        writer.Write("Details", m_details, info);
        writer.Write("Record", m_record, info);
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) => "ConnectorData";
}

/// <summary>
/// A Unix time stamp of a status sent to the operations board.
/// </summary>
internal sealed class TimestampRecord : IBosMonSerializable
{
    private long m_timestamp;

    public void SetTimestamp(long value) { m_timestamp = value; }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
        writer.Begin();
        writer.Write("Timestamp", m_timestamp);
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) => "Timestamp";
}
