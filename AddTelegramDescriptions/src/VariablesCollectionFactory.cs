/*
 * Creates description variables for a telegram, registered under the same resource string that the
 * extension provider uses as its description.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

sealed class VariablesCollectionFactory : IVariablesCollectionFactory
{
    public string Name
    {
        get
        {
            return ResourceStrings.GetString(401568835);
        }
    }

    /// <summary>
    /// A source that is not an ITelegram becomes null through the as cast before it is passed on.
    /// </summary>
    public IVariablesCollection CreateCollection(object source)
    {
        return new DescriptionVariables(source as ITelegram);
    }
}
