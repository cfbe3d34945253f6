/*
 * Pairs a vehicle description with a status description for three telegram kinds, FMS, SDS status
 * and generic status telegrams. The vehicle comes from the DescriptionContext and the status from
 * one of the caches held by StatusDescriptionCacheBase; both are wrapped in a
 * VehicleWithStatusDescription.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

sealed class VehicleStatusResolver
{
    public readonly DescriptionContext Source;
    public readonly StatusDescriptionCacheBase Statuses;

    public VehicleStatusResolver( DescriptionContext context, StatusDescriptionCacheBase statuses )
    {
        if( context == null )
            throw new BosMon.Exceptions.BosMonArgumentNullException( "set" );
        if( statuses == null )
            throw new BosMon.Exceptions.BosMonArgumentNullException( "center" );            
        Source = context;
        Statuses = statuses;
    }

    public VehicleWithStatusDescription ResolveVehicleStatus( FmsTelegram telegram )
    {
        var vehicle = Source.Descriptions.GetByVehicleText( telegram.Address );
        // FMS direction In maps to StatusDescription.DIRECTION.In and every other direction to
        // Out; the key combines address, status and that direction.
        var status = Statuses.statusDescriptionCache.Get( Statuses.statusDescriptionCache.BuildKey( telegram.Address, telegram.Status, telegram.GetDirection() == FmsTelegram.Direction.In? StatusDescription.DIRECTION.In: StatusDescription.DIRECTION.Out ) );         
        return new VehicleWithStatusDescription( vehicle, status );	
    }

    public VehicleWithStatusDescription ResolveVehicleStatus( SdsStatusTelegram telegram )
    {
        var vehicle = Source.LocationDescriptions.GetByIssiText( telegram.Address );
        // SDS statuses are always keyed with direction In and the status as text; the address is
        // not part of this key.
        var status = Statuses.statusCache.Get( Statuses.statusCache.ComputeKey( telegram.Status.ToString(), StatusDescription.DIRECTION.In ) );
        return new VehicleWithStatusDescription ( vehicle, status );	
    }
    
    public VehicleWithStatusDescription ResolveVehicleStatus( StatusTelegram telegram )
    {
        // The vehicle description is created from the address, and the status key uses only status
        // and mapped direction.
        var vehicle = Source.CreateVehicleDescription( telegram.Address );
        var status = Statuses.Get( Statuses.EncodeKey( telegram.Status, telegram.Direction == StatusTelegram.DIRECTION.In?  StatusDescription.DIRECTION.In: StatusDescription.DIRECTION.Out ) );
        return new VehicleWithStatusDescription( vehicle, status );	
    }
}
