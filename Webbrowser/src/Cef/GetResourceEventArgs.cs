/*
 * Carries one custom-scheme request (browser, frame, scheme name and request) to a handler, which
 * answers by calling FromFilePath, FromString or FromErrorMessage. Each answer stores a
 * ContentType and its data in private fields. Internal getters read those fields back, so the code
 * building the response can tell which kind of content was chosen. A handler that never answers
 * leaves the type at None.
 */
using System;
using CefSharp;

namespace Webbrowser.Cef
{
    public class GetResourceEventArgs : EventArgs
    {
        public readonly IBrowser Browser;
        public readonly IFrame Frame;
        public readonly string SchemeName;
        public readonly IRequest Request;

        /// <summary>
        /// None stays in place until a From method runs, and a later From call overwrites the type
        /// set by an earlier one.
        /// </summary>
        internal enum ContentType { None, FromFileName, FromString, FromError }

        /// <summary>
        /// Holds a file path, the literal content or the error message, depending on m_contentType;
        /// FileName() returns it in every case.
        /// </summary>
        string m_text;
        string m_extension;
        System.Net.HttpStatusCode m_httpStatus;
        ContentType m_contentType = ContentType.None;

        public GetResourceEventArgs(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            Browser = browser;
            Frame = frame;
            SchemeName = schemeName;
            Request = request;
        }

        internal string FileName()
        {
            return m_text;
        }
        void FileName(string Value)
        {
            m_text = Value;
        }
        internal string Extension()
        {
            return m_extension;
        }
        void Extension(string Value)
        {
            m_extension = Value;
        }
        internal System.Net.HttpStatusCode Status()
        {
            return m_httpStatus;
        }
        void Status(System.Net.HttpStatusCode Value)
        {
            m_httpStatus = Value;
        }
        internal ContentType Type()
        {
            return m_contentType;
        }
        void Type(ContentType Value)
        {
            m_contentType = Value;
        }

        /// <summary>
        /// Extension and status are not reset here, so they keep any value set by an earlier From
        /// call.
        /// </summary>
        public void FromFilePath(string fileName)
        {
            Type(ContentType.FromFileName);
            FileName(fileName);
        }

        public void FromString(string text, string extension)
        {
            Type(ContentType.FromString);
            FileName(text);
            Extension(extension);
        }

        /// <summary>
        /// The error text goes into the same field as file names, and the status code is the only
        /// extra data kept.
        /// </summary>
        public void FromErrorMessage(string errorMessage, System.Net.HttpStatusCode statusCode)
        {
            Type(ContentType.FromError);
            FileName(errorMessage);
            Status(statusCode);
        }
    }
}
