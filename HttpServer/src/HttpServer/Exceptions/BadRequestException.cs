namespace HttpServer.Exceptions
{
    using System.Net;

    /// <summary>
    /// A request whose arguments are invalid: answered with 400 Bad Request.
    /// </summary>
    public class BadRequestException : HttpException
    {
        public BadRequestException(string message)
            : base(HttpStatusCode.BadRequest, message)
        {
        }
    }
}
