using System;

using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

abstract partial class PocsagDescriptionResolver : IRunnable
{
    PocsagFunctionRegistry pocsagFunction;
    PocsagAddressCache pocsagAddress;
    AddTelegramDescriptionsController owner;

    public abstract int LoadAll();
    public abstract int ReloadAll();
    public abstract int SaveChanges();

    /// <summary>
    /// The function and address caches are built from the same owner.
    /// </summary>
    public PocsagDescriptionResolver( AddTelegramDescriptionsController owner )
    {
        if( owner == null )
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        this.owner = owner;
        pocsagFunction = new PocsagFunctionRegistry( this.owner );
        pocsagAddress = new PocsagAddressCache( this.owner );
    }

    public virtual AddTelegramDescriptionsController GetOwner()
    {
        return owner;
    }

    public PocsagFunctionRegistry GetFunctionCache()
    {
        return pocsagFunction;
    }

    public PocsagAddressCache GetAddressCache()
    {
        return pocsagAddress;
    }

    /// <summary>
    /// The handler is registered on both caches, so it fires for changes to either.
    /// </summary>
    public void AddModifiedHandler( EventHandler<DescriptionsModifiedEventArgs> handler )
    {
        pocsagAddress.AddModifiedHandler( handler );
        pocsagFunction.AddModifiedHandler( handler );
    }

    public void RemoveModifiedHandler( EventHandler<DescriptionsModifiedEventArgs> handler )
    {
        pocsagAddress.RemoveModifiedHandler( handler );
        pocsagFunction.RemoveModifiedHandler( handler );
    }

    /// <summary>
    /// Figures out if the address or function descriptions have unsaved changes.
    /// </summary>
    /// <returns>True if there are unsaved changes, false otherwise.</returns>
    public bool IsModified()
    {
        return pocsagAddress.Modified || pocsagFunction.Modified;
    }

    public bool IsRunning()
    {
        // True while either cache is running.
        return pocsagAddress.IsRunning() || pocsagFunction.IsRunning();
    }

    /// <summary>
    /// Removes all descriptions from the function and address caches.
    /// </summary>
    public void Clear()
    {
        pocsagFunction.Clear();
        pocsagAddress.Clear();
    }

    /// <summary>
    /// Returns <see cref="PocsagDescription"/> for a given <see cref="PocsagTelegram"/>.
    /// </summary>
    /// <param name="telegram">A <see cref="PocsagTelegram"/> to get its <see cref="PocsagDescription"/> of.</param>
    /// <returns>A <see cref="PocsagDescription"/> for the given <paramref name="telegram"/>; null if the <paramref name="telegram"/> has no <see cref="PocsagDescription"/>.</returns>
    public PocsagDescription BuildDescription(PocsagTelegram telegram)
    {
        String address = telegram.Address;
        String function = telegram.Func;
        // The address key is parsed from address and function joined, so one address with
        // different functions gives different keys.
        uint pocsagAddressKey = pocsagAddress.ParseAddress( address + function );
        uint pocsagFunctionKey = pocsagFunction.ParseAddress( function );

        return BuildDescription(pocsagAddressKey, pocsagFunctionKey);            
    }

    /// <summary>
    /// Returns <see cref="PocsagDescription"/> for a given address key and function key.
    /// </summary>
    /// <param name="address">An address key to get its <see cref="PocsagDescription"/> of.</param>
    /// <param name="function">A function key to get its <see cref="PocsagDescription"/> of.</param>
    /// <returns>A <see cref="PocsagDescription"/> for the given arguments; null if <see cref="PocsagDescription"/> for arguments doesn't exist.</returns>
    public PocsagDescription BuildDescription(uint address, uint function)
    {
        PocsagAddressDescription addressDescription = pocsagAddress.Get(address);
        PocsagFunctionDescription functionDescription = pocsagFunction.Get(function);
        // A description is returned when at least one part is known; the missing part stays null.
        if (addressDescription != null || functionDescription != null)
        {
            return new PocsagDescription(addressDescription, functionDescription);
        }
        else
        {
            return null;
        }
    }

    public void Start()
    {
        // Address cache starts first and stops first.
        GetAddressCache().Start();
        GetFunctionCache().Start();
    }

    public void Stop()
    {
        GetAddressCache().Stop();
        GetFunctionCache().Stop();
    }
}
