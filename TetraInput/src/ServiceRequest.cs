/*
 * Describes one request built from a service, a called party identity type and three optional
 * values. GetVersion renders the request as an AT+CTSDS command, and Copy returns a new instance
 * with the same values.
 */
using TetraInput.Models;

internal sealed class ServiceRequest : OperationBase
{
    public readonly AI_SERVICE Service;
    public readonly CALLED_PARTY_IDENTITY_TYPE IdentityType;
    public readonly int? Count;
    public readonly ACCESS_PRIORITY? AccessPriority;
    public readonly END_TO_END_ENCRYPTION? Encryption;
    public ServiceRequest(AI_SERVICE service, CALLED_PARTY_IDENTITY_TYPE identityType, int? count = null, ACCESS_PRIORITY? accessPriority = null, END_TO_END_ENCRYPTION? encryption = null) : base(false)
    {
        Service = service;
        IdentityType = identityType;
        Count = count;
        AccessPriority = accessPriority;
        Encryption = encryption;
    }
    public override string GetName()
    {
            return "SDS_TL_DELIVERY_REPORT";
        }
    /// <summary>
    /// The service and identity type are written as their integer values. The three optional values
    /// go to AtResponseBase.JoinNullableInts, which supplies the text after the identity type.
    /// </summary>
    public override string GetVersion()
    {
        // The optional values follow in the order count (area), access priority, encryption.
        return string.Format("AT+CTSDS={0},{1}{2}", (int)Service, (int)IdentityType, AtResponseBase.JoinNullableInts(new int?[] { Count, (int?)AccessPriority, (int?)Encryption }));
    }

    public ServiceRequest Copy()
    {
        return new ServiceRequest(Service, IdentityType, Count, AccessPriority, Encryption);
    }
}
