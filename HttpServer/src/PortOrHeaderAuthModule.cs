using System.Net;
using System.Threading;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;

internal sealed class PortOrHeaderAuthModule : WebModuleBase
{
    /// <summary>
    /// A session match on exemptPort skips the header check entirely, even when the header is
    /// absent.
    /// </summary>
    public PortOrHeaderAuthModule(int exemptPort, string headerName, string expectedHeaderValue)
    {
        // Registra o manipulador para todas as requisições
        base.AddHandler(StringResolver.Resolve(-712210923), HttpVerbs.Any, async (Unosquare.Net.HttpListenerContext context, CancellationToken cancellationToken) =>
        {
            // Pega os dados do cliente na conexão
            SessionLookup.SessionEntry session = SessionLookup.Find(context.Request.RemoteEndPoint.Port, null);

            // Lê o cabeçalho de autenticação
            string headerValue = context.Request.Headers[headerName];
            // Conexão local/servidor, liberada!
            if (session != null && session.GetAccountSettings()?.Id == exemptPort)
                return false;

            // Verifica se o token esta inválido
            if (headerValue != expectedHeaderValue)
            {
                // Envia 401
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                // Returning true marks the request as handled, so later modules never run and the
                // client gets only the 401 status.
                return true;
            }

            // Reached for an exempt session or a matching header; false passes the request on to
            // the next module.
            return false;
        });
    }

    public override string Name => StringResolver.Resolve(-712197523);
}
