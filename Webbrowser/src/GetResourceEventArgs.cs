/*
 * Carries one resource request from a custom scheme to subscribers and records how they answer it:
 * a file path, literal text with a content type, or an error message with an HTTP status. Each
 * From method overwrites the answer mode and text, so the last call wins.
 */
using System.Net;
using CefSharp;

namespace Webbrowser
{
    public class GetResourceEventArgs : System.EventArgs
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 marks a request that no From method has
        /// answered.
        /// </summary>
        internal enum HandledWith
        {
            FilePath = 1,
            String = 2,
            ErrorMessage = 3
        }

        public readonly IBrowser Browser;
        public readonly IFrame Frame;

        public readonly string SchemeName;
        public readonly IRequest Request;

        internal string _ResponseText { get; private set; }
        internal string _ResponseContentType { get; private set; }

        internal HttpStatusCode _ResponseStatus { get; private set; }

        internal HandledWith _HandledWith { get; private set; }

        public GetResourceEventArgs(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            Browser = browser;
            Frame = frame;
            SchemeName = schemeName;
            Request = request;
        }

        public void FromFilePath(string fileName)
        {
            _HandledWith = HandledWith.FilePath;
            _ResponseText = fileName;
        }

        public void FromString(string text, string extension)
        {
            _HandledWith = HandledWith.String;
            _ResponseText = text;
            _ResponseContentType = extension;
        }

        public void FromErrorMessage(string errorMessage, HttpStatusCode statusCode)
        {
            _HandledWith = HandledWith.ErrorMessage;
            _ResponseText = errorMessage;
            _ResponseStatus = statusCode;
        }
    }
}
