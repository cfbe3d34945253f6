/// <summary>
/// BosMon からメッセージを受信した時に発生するイベントに関数パラメータとして渡されるクラス.
/// </summary>
internal sealed class BinaryMessageEventArgs : System.EventArgs
{
    /// <summary>
    /// BosMon から受信したメッセージ.
    /// </summary>
    public readonly Packet Data;

    public BinaryMessageEventArgs(Packet data)
    {
        // The packet is stored as given, so handlers share the same instance.
        this.Data = data;
    }
}
