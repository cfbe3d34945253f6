/*
 * A proxy variant that also exposes the parent's location as read-only, together with a subclass
 * that fixes the parent type to VehicleDescription.
 */
using BosMon.Data.Serialization;
using System;

namespace BosMon.Data.Descriptions
{
    public class DescriptionWithLocationProxy<T> : DescriptionProxy<T>, IDescriptionWithLocation where T : class, IDescriptionWithLocation
    {
        public DescriptionWithLocationProxy(String address)
            : base(address)
        {
        }
        public new String Location
        {
            get
            {
                // Reads through the virtual Parent property, so an override of Parent decides
                // which location is shown; without a parent the location is empty.
                var parent = Parent;
                return parent != null ? parent.Location : String.Empty;
            }
            set
            {
                throw new NotSupportedException("A proxy description is read-only.");
            }
        }
    }

    public class DescriptionProxyWithVehicleParent : DescriptionWithLocationProxy<VehicleDescription>
    {
        public DescriptionProxyWithVehicleParent(String address) : base(address)
        {
        }
    }
}
