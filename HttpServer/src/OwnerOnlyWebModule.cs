/*
 * Limits one path, given by a resolved string, to the Windows user running this process, for every
 * HTTP verb. The SID of the process user is read once, when the module is built. Each request is
 * matched to a session through its remote port. If that session's owner has the same SID, the
 * request passes on to later modules. Any other request ends here with 401.
 */
using System.Security.Principal;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;

internal sealed class OwnerOnlyWebModule : WebModuleBase
{
    public OwnerOnlyWebModule()
    {
        // Read only at construction, so a later change of the process identity does not change who
        // is admitted.
        var currentUserSID = WindowsIdentity.GetCurrent().User.Value;

        AddHandler(StringResolver.Resolve(-712210923), HttpVerbs.Any, (context, cancellationToken) =>
        {
            // The session is found by the client's remote port, not by a cookie or header.
            var session = SessionLookup.Find(context.Request.RemoteEndPoint.Port, null);

            if (session != null && session.GetOwner() != null)
            {
                if (CertificateDates.GetOwnerSid(session.GetOwner()) == currentUserSID)
                {
                    // False marks the request as not handled, so EmbedIO hands it on to the next
                    // module.
                    return Task.FromResult(false);
                }
            }

            // Reached when there is no session, no owner, or a different SID; returning true ends
            // handling with this 401.
            context.Response.StatusCode = 401;

            return Task.FromResult(true);
        });
    }
    public override string Name { get; } = "BosMon development mode enabler";
}
