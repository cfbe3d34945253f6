using System;

namespace HttpServer.Server
{
    /// <summary>
    /// Event arguments that carry one extended HTTP request, set once in the constructor and
    /// exposed read-only through Request.
    /// </summary>
    public class ExtendedRequestArgs : EventArgs
    {
        private IExtendedHttpRequest _request;

        public ExtendedRequestArgs(IExtendedHttpRequest request)
        {
            // The argument goes through Check.NotNull before SetRequest stores it.
            Check.NotNull(request, Strings.Get(1235136423));
            SetRequest(request);
        }

        public IExtendedHttpRequest Request => _request;

        private void SetRequest(IExtendedHttpRequest request)
        {
            _request = request;
        }
    }
}
