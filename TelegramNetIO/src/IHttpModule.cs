/// <summary>
/// Contract for an HTTP module: a name, the AbsoulutePaths it serves, and an async handler that
/// returns a nullable status code.
/// </summary>
internal interface IHttpModule
{
    string[] AbsoulutePaths { get; }
    string ModuleName { get; }
    global::System.Threading.Tasks.Task<global::System.Nullable<global::System.Net.HttpStatusCode>> HttpRequestEventHandlerAsync(global::HttpServer.IBosMonHttpListenerContext context, global::System.Threading.CancellationToken cancellationToken);
}
