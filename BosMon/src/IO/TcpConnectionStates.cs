namespace BosMon.IO {
	/// <summary>
	/// No explicit values are given, so the members count up from zero in declaration order,
	/// starting with Connecting = 0. Reordering them changes any stored numbers.
	/// </summary>
	public enum TcpConnectionStates {
		/// <summary>
		/// BosMon is attempting to create a connection to BosHost/BosClient.
		/// </summary>
		Connecting,
		/// <summary>
		/// BosMon established the connection.
		/// </summary>
		Connected,
		/// <summary>
		/// BosMon is about to close down the existing TCP connection.
		/// </summary>
		Disconnecting,
		/// <summary>
		/// Neither an existing connection is established nor an attempt being made to establish a new connection.
		/// </summary>
		Disconnected,
		/// <summary>
		/// The connection is closed, BosMon aims to establish a new connection after a certain amount of time.
		/// </summary>
		DisconnectedReconnecting,
		// names callers use for the same states
		connected = Connected, listening = Connecting, disconnected = Disconnected, remote_disconnected = DisconnectedReconnecting, Failed = DisconnectedReconnecting
	}
}
