/*
 * An IDescription linked to a settable Parent description.
 */
namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithParent : IDescription
    {
        IDescription Parent { get; set; }
    }
}
