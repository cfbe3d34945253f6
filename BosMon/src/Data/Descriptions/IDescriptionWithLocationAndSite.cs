/*
 * Declares description interfaces that add a location string to descriptions with a parent, either
 * untyped or typed, and add a site and a vehicle type to located descriptions.
 */
namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithLocationAndParent : IDescriptionWithParent
    {
        string Location { get; set; }
    }

    public interface IDescriptionWithLocationAndParent<T> : IDescriptionWithParent<T> where T : IDescription
    {
        string Location { get; set; }
    }

    public interface IDescriptionWithLocationAndSite : IDescriptionWithLocation
    {
        string Site { get; set; }
        string VehicleType { get; set; }
    }
}
