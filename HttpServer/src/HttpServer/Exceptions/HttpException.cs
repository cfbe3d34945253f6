namespace HttpServer.Exceptions
{
    using System;
    using System.Net;

    /// <summary>
    /// Defines a HTTP exception
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class HttpException : Exception
    {
        /// <summary>
        /// Readonly, so the code given to the constructor is the one reported for the exception's
        /// whole life.
        /// </summary>
        private readonly HttpStatusCode _httpStatusCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="message">The message.</param>
        public HttpException(HttpStatusCode code, string message)
            : base(code.ToString() + " " + message)
        {
            _httpStatusCode = code;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public HttpException(HttpStatusCode code, string message, Exception inner)
            : base(code.ToString() + " " + message, inner)
        {
            _httpStatusCode = code;
        }

        /// <summary>
        /// Gets the HTTP status code.
        /// </summary>
        /// <value>The HTTP status code.</value>
        public HttpStatusCode HttpStatusCode { get => _httpStatusCode; }
    }
}
