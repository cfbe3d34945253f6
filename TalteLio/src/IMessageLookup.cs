/// <summary>
/// Lookup target exposing an identifier, its kind, account settings and group data.
/// </summary>
internal interface IMessageLookup
{
    string GetIdentifier();
    LookupKind GetLookupKind();
    BosMon.UserManagement.IAccountSettings GetAccountSettings();
    TalteLio.Models.GetGroupData GetGroup();
}
