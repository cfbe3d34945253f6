namespace HttpServer.Session
{
	/// <summary>
	/// A session store interface. Any implementation is responsible
	/// for creating and deleting sessions.
	/// </summary>
	public interface IHttpSessionStore
	{
		/// <summary>
		/// Creates a session under the given id; the parameterless overload picks the id itself.
		/// </summary>
		IHttpSession Create( string id );
		IHttpSession this[ string id ] { get; }
		void Remove( string id );
		IHttpSession Create();
	}
}
