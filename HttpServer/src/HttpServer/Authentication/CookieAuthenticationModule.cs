/*
 * Authenticates requests through a cookie named "session": the module takes a request only when
 * that cookie is present, hands its value to the base class check to get an identity, and
 * redirects a client that must log in to a login page.
 */
using HttpServer.Session;
using HttpServer.Server;

namespace HttpServer.Authentication
{
    public class CookieAuthenticationModule : AuthenticationModule
    {
        #region Private Fields

        private IHttpSessionStore m_session = new MemorySessionStore();

        #endregion Private Fields

        #region Constructor

        public CookieAuthenticationModule(AuthenticationHandler authenticator, AuthenticationRequiredHandler authenticationRequiredHandler) : base(authenticator, authenticationRequiredHandler)
        {
        }

        public CookieAuthenticationModule(AuthenticationHandler authenticator) : base(authenticator)
        {
        }

        #endregion Constructor

        #region Public Properties

        public override string Name
        {
            get { return "Bearer"; }
        }

        #endregion Public Properties

        #region Public Methods

        public override bool Responsible(IHttpRequest request, IHttpClientContext context)
        {
            return request.Cookies["session"] != null;
        }

        public override object Authenticate(IHttpRequest request, IHttpClientContext context)
        {
            if (request.Cookies["session"] != null)
            {
                string realm = string.Empty;
                object identity;
                // The cookie value goes in as the first argument, with an empty second argument
                // and an empty realm. The identity the base check produces is returned, and a
                // request without the cookie yields null.
                this.CheckAuthentication(request.Cookies["session"].Value, string.Empty, ref realm, out identity);
                return identity;
            }

            return null;
        }

        public override IHttpResponse RequestAuthentication(IHttpRequest request, IHttpClientContext context)
        {
            IHttpResponse response = request.CreateResponse(context);
            // 303 See Other makes the browser follow Location with a GET to the login page, rather
            // than receiving a 401 challenge.
            response.Status = System.Net.HttpStatusCode.SeeOther;
            response.AddHeader("Location", "/Login/index.htm");
            response.Reason = "Authentication Required";
            return response;
        }
        #endregion Public Methods
    }
}
