namespace HttpServer.Exceptions
{
    using System.Net;

    /// <summary>
    /// A request the account may not make: answered with 403 Forbidden.
    /// </summary>
    public class ForbiddenException : HttpException
    {
        public ForbiddenException(string message)
            : base(HttpStatusCode.Forbidden, message)
        {
        }
    }
}
