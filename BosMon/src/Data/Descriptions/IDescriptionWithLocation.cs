/*
 * Extends a description so that its location can also be set.
 */
namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithLocation : IDescription
    {

        new string Location { get; set; }
    }
}
