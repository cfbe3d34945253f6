/*
 * Exposes a telegram's description as named variables: TryGetValue maps a fixed set of variable
 * names to the short or long text of the telegram's description, its location, its POCSAG function
 * description or its vehicle status description. The description is read lazily from the
 * telegram's extension slot at AddTelegramDescriptionsPlugin.TelegramDescriptionIndex and kept in
 * a field. The function and status descriptions are derived from it on first use and cached the
 * same way.
 */
using BosMon.Data.Variables;
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;

using AddTelegramDescriptions;

sealed class DescriptionVariables : NamedVariablesCollection
{
    readonly ITelegram telegram;
    /// <summary>
    /// Cached only once a lookup returns non-null; while it stays null, each call repeats the
    /// extension lookup.
    /// </summary>
    IDescription telegramDescription;
    StatusDescription statusDescription;
    PocsagFunctionDescription pocsagFunctionDescription;

    public DescriptionVariables( ITelegram telegram ) : base( "myOur var catágory" )
    {
        this.telegram = telegram;
    }

    IDescription GetDescription()
    {
        // A null telegram leaves the description null, so every variable then resolves to an empty
        // string.
        if( telegramDescription == null && telegram != null )
            telegramDescription = telegram.Extensions[ AddTelegramDescriptionsPlugin.TelegramDescriptionIndex ] as IDescription;
        return telegramDescription;
    }

    StatusDescription GetStatusDescription()
    {
        if( statusDescription == null )
        {
            // Only a VehicleWithStatusDescription carries a status description; for any other
            // description type this stays null and the cast is retried on the next call.
            VehicleWithStatusDescription vehicle = GetDescription() as VehicleWithStatusDescription;
            if( vehicle != null )
                statusDescription = vehicle.StatusDescription;
        }
        return statusDescription;
    }

    PocsagFunctionDescription GetPocsagFunctionDescription()
    {
        if( pocsagFunctionDescription == null )
        {
            // Only a PocsagDescription carries a function description; otherwise the result stays
            // null.
            PocsagDescription pocsag = GetDescription() as PocsagDescription;
            if( pocsag != null )
                pocsagFunctionDescription = pocsag.FunctionDescription;
        }
        return pocsagFunctionDescription;
    }

    /// <summary>
    /// Returns a requested <see cref="NamedVariable.Value"/> and true if requested <see cref="NamedVariable"/> can be found within this <see cref="NamedVariablesCollection"/>.
    /// </summary>
    /// <param name="category">A name of a category.</param>
    /// <param name="name">A name of a <see cref="NamedVariable"/>.</param>
    /// <param name="value">A resulting string containing the <see cref="NamedVariable.Value"/> of <paramref name="name"/>.</param>
    /// <returns>True if <paramref name="name"/> was found within this <see cref="NamedVariablesCollection"/>, false otherwise.</returns>
    public override bool TryGetValue(string category, string name, out string value)
    {
        // The category argument is not used; only the name selects the value.
        IDescription description = GetDescription();

        // Every recognised name returns true even when no matching description exists, giving an
        // empty string; for example "sts" on a telegram whose description is a PocsagDescription
        // yields true and an empty string.
        switch (name)
        {
            case "shrt":
                value = ((description != null) ? description.ShortDescription : string.Empty);
                return true;
            case "long":
                value = ((description != null) ? description.LongDescription : string.Empty);
                return true;
            case "loc":
            {
                IDescriptionWithLocation property = description as IDescriptionWithLocation;
                value = ((property != null) ? property.Location : string.Empty);
                return true;
            }
            case "psc":
            {
                PocsagFunctionDescription pocsagFunction = this.GetPocsagFunctionDescription();
                value = ((pocsagFunction != null) ? pocsagFunction.ShortDescription : string.Empty);
                return true;
            }
            // pager_group reads the function's long description, while psc reads its short one.
            case "pager_group":
            {
                PocsagFunctionDescription pocsagFunction = this.GetPocsagFunctionDescription();
                value = ((pocsagFunction != null) ? pocsagFunction.LongDescription : string.Empty);
                return true;
            }
            case "sts":
            {
                StatusDescription status = this.GetStatusDescription();
                value = ((status != null) ? status.ShortDescription : string.Empty);
                return true;
            }
            // pager_text reads the status's long description, while sts reads its short one.
            case "pager_text":
            {
                StatusDescription status = this.GetStatusDescription();
                value = ((status != null) ? status.LongDescription : string.Empty);
                return true;
            }
        }
        // Unknown names report false with a null value.
        value = null;
        return false;
    }
}
