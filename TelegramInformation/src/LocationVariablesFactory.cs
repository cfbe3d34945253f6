using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

/// <summary>
/// Creates the "location" variables of a telegram.
/// </summary>
internal sealed class LocationVariablesFactory : IVariablesCollectionFactory
{
    public string Name
    {
        get { return "location"; }
    }

    public IVariablesCollection CreateCollection(object data)
    {
        return new LocationVariablesCollection(data as ITelegram);
    }
}
