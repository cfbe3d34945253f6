/*
 * Acts as the account extension provider that turns an account's JSON object into an
 * AccountActivity extension, which RecipientConfiguration later reads back to find a chat id for
 * an account recipient.
 */
using BosMon.Data.Serialization;
using BosMon.UserManagement;
using BosMon.Utils;

internal sealed class AccountExtensionProvider : IAccountExtensionProvider
{
    private BosMonJsonDeserializationFactory deserializationFactory = new BosMonJsonDeserializationFactory();

    public AccountExtensionProvider()
    {
    }

    public string Name
    {
        get { return ResourceStrings2.GetString(694532608); }
    }

    public string Description
    {
        get { return ResourceStrings2.GetString(694532608); }
    }

    public IAccountExtension FromJson(string json)
    {
        return null;
    }

    public IAccountExtension FromJson(JsonObject json)
    {
        return new AccountActivity(json);
    }
}
